/*
 * Shows the icons whose index is below lifeCount and hides the rest: with 3 icons, 2 shows two,
 * and zero or less shows none.
 */
using System.Collections.Generic;
using UnityEngine;

// One icon per life left.
public class LifeChargesView : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> lifeIcons = new List<GameObject>();

    public void SetLifes(int lifeCount)
    {
        for (int i = 0; i < lifeIcons.Count; i++)
        {
            lifeIcons[i].SetActive(i < lifeCount);
        }
    }
}

using UnityEngine;

/// <summary>
/// UI settings.
/// </summary>
public class UISettings : MonoBehaviour {
    // ----- таймер показа кнопки для перехода И ЗАНОВО - в главное меню из экрана смерти. ----- //
    /// <summary>
    /// kolitchestvo sekund
    /// </summary>
    [SerializeField]
    public int afterDeathMainMenuButtonTimer = 2;

}

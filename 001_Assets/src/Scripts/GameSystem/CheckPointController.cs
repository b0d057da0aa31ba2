using UnityEngine;

public class CheckPointController : MonoBehaviour
{

    public CheckPointHandler manager;
    public int id;

    void OnTriggerEnter(Collider other)
    {
        // A Player collider must carry a NetworkView. The local-player check and the special-bot
        // check run independently and go to separate manager handlers.
        if (other.tag == "Player")
        {
            //Проверка что колайдер является моим игроком
            if (other.GetComponent<NetworkView>().id == Singleton<NetworkingBase>.Instance.me.id)
            {
                manager.HandleCheckPointHit(this);
            }
            //Проверка всех остальных игроков, работает только для ботов
            if (other.GetComponent<Character>() != null && other.GetComponent<Character>().isSpecialBot)
            {
                manager.HandleSpecialBotCheckPointHit(this);
            }
        }
    }
}

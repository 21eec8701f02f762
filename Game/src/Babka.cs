using UnityEngine;

public class Babka : MonoBehaviour
{
    public Dialogue dialogue; // Привяжите сюда ваш Dialogue

    private void OnTriggerEnter(Collider other)
    {
        // Only the object tagged Player starts the dialogue.
        if (other.CompareTag("Player"))
        {
            Debug.Log("Бабка заметила игрока!");
            GameManager.Instance.player.EnableDialogueMode(true,dialogue);
            // Отключаем триггер (если нужно сработать только 1 раз)
            GetComponent<SphereCollider>().enabled = false;
            // Turning off both the sphere trigger and this script keeps the dialogue from starting
            // twice.
            this.enabled = false;
        }
    }
}

using UnityEngine;

public class DisableOnStart : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Turns off the whole object on its first Start, so it begins hidden unless something else
        // enables it.
        this.gameObject.SetActive(false);
    }
}

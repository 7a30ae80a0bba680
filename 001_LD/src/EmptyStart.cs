using UnityEngine;

public class EmptyStart : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Bootstrap scene that at once loads the scene named "Start".
        Application.LoadLevel("Start");
    }

    // Update is called once per frame
    void Update()
    {

    }
}

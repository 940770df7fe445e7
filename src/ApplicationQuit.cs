/*
 * Quits when Exit is called, or every frame Escape is held, logging a message first.
 */
using UnityEngine;

public class ApplicationQuit : MonoBehaviour
{
    public void Exit()
    {
        Debug.Log("Exiting application");
        Application.Quit();
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))//Botao de fechar aplicaçao
        {
            Exit();
        }
    }
}

/*
 * Exits the running player through Application.Quit from a public, parameterless method.
 */
using UnityEngine;

public class QuitApplication : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}

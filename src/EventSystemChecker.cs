/*
 * Makes sure every loaded scene has an EventSystem, creating one with a StandaloneInputModule when
 * none is found.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class EventSystemChecker : MonoBehaviour
{
     /// <summary>
     /// BeforeSceneLoad registers the handler before the first scene loads, so that scene is
     /// checked too.
     /// </summary>
     [RuntimeInitializeOnLoadMethod (RuntimeInitializeLoadType.BeforeSceneLoad)]
     public static void InitSceneCallback(){
         SceneManager.sceneLoaded += SceneWasLoaded;
     }

     //Every time we change scene we will check that the Event System exists
     public static void SceneWasLoaded(Scene scene, LoadSceneMode mode)
     {
         if (!FindObjectOfType<EventSystem>())
         {
             GameObject go = new GameObject("EventSystem");
             go.AddComponent<EventSystem>();
             go.AddComponent<StandaloneInputModule>().forceModuleActive = true;
         }
     }
 }

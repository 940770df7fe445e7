/*
 * Shows a loading image and fills a slider with the progress of an asynchronous scene load,
 * started by build index from a UI click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ClickToLoadAsync : MonoBehaviour
{
    public Slider loadingBar;
    public GameObject loadingImage;
    AsyncOperation async;

    public void ClickAsync(int level)//Quando se carrega em algo troca para a barra em baixo
    {
        loadingImage.SetActive(true);
        StartCoroutine(LoadLevelWithBar(level));
    }

    IEnumerator LoadLevelWithBar(int level)
    {
        async = SceneManager.LoadSceneAsync(level);

        // Polls once per frame until the load finishes, copying progress into the bar.
        while (!async.isDone)
        {
            loadingBar.value = async.progress;
            yield return null;
        }
    }
}

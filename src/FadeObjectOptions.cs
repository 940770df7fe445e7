/*
 * Holds a fade shader, a duration and a final alpha; both numbers start at -1.
 */
using UnityEngine;

public class FadeObjectOptions : MonoBehaviour{
    public Shader FadeShader;
    public float Seconds = -1;
    public float FinalAlpha = -1;
}

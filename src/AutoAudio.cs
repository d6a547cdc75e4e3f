using UnityEngine;

/// <summary>
/// DUMMY- ignore this one ... no more needed after removal of old WelrinorAudio from application
/// </summary>
[ExecuteInEditMode]
public class AutoAudio : MonoBehaviour
{

}

/*
 * An empty component marked to run in edit mode as well as play mode.
 */
using UnityEngine;
using Newtonsoft.Json;
using Welrinor;

[ExecuteInEditMode]
public class EditoLevelsDifficultyFixer : MonoBehaviour{

    
}

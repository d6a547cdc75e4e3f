/*
 * Keeps a set of objects alive across scene loads and shows them only while the active scene is
 * the one chosen in myLevel. The set starts hidden and is re-evaluated after every scene load.
 */
using Welrinor;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WelrinorSceneActivator: MonoBehaviour
{
    public enum LevelEnum
    {
        MENU, MAP, GAME
    }

    public LevelEnum myLevel;
    public GameObject[] content;

    void Awake()
    {
        if(content.Length == 0)
        {
            WelrinorLog.Error(gameObject.name + " : Please initialized content ");
        }

        // Persisting the object means the content survives scene changes and is switched on or off
        // instead of being rebuilt.
        DontDestroyOnLoad(gameObject);

        SceneManager.sceneLoaded -= OnLevelWasLoadedNew;
        SceneManager.sceneLoaded += OnLevelWasLoadedNew;
        Show(false);
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnLevelWasLoadedNew;
    }

    void OnLevelWasLoadedNew(Scene scene, LoadSceneMode mode)
    {
        // The active scene, not the loaded one: the map's worlds load additively and must not hide the map's content.
        Show(SceneManager.GetActiveScene().buildIndex == GetLevelNum(myLevel));
    }

    void Show(bool val)
    {        
        foreach(var item in content)
        {            
            // Null entries are skipped, so destroyed or unassigned items do not throw.
            if(item != null)
                item.SetActive(val);
        }
    }

    int GetLevelNum(LevelEnum level)
    {
        if(level == LevelEnum.MENU)
        {
            return WelrinorSceneManager.SCENE_MAIN_MENU;
        }
        else if(level == LevelEnum.MAP)
        {
            return WelrinorSceneManager.SCENE_MAP;
        }
        else if(level == LevelEnum.GAME)
        {
            return  WelrinorSceneManager.SCENE_GAME;            
        }
        // An unmatched level gives -1, which no loaded scene uses as its build index, so the
        // content stays hidden.
        return -1;        
    }
}

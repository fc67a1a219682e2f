/*
 * Carries the chosen level file path and mode across a scene load using one tagged object that
 * survives loading. The new-game and load buttons find or create that object, set its fields and
 * load the game scene. The save buttons read its path to write the active level; save-as first
 * checks whether the file exists and asks before overwriting it. Every handler looks the object up
 * by tag, so any later copy destroys itself in Start.
 */
using UnityEngine;

public class GameLoadBehavior : MonoBehaviour {
    public string filePath;
    public bool newLevel = false;
    public bool webPlayer = false;
    public bool demo = false;
    public string ShortFilePath {
        get {
            // Cuts everything from the first dot, then everything up to the first backslash if it
            // is not at index 0; for example, saves\tower.lvl gives tower. A path with no dot
            // throws.
            string ret = filePath.Substring(0, filePath.IndexOf('.'));
            if(ret.IndexOf('\\') > 0) {
                ret = ret.Substring(ret.IndexOf('\\') + 1);
            }
            return ret;
        }
    }
    void Start() {
        // Only the first tagged loader survives, and the tag is set after this check so a new
        // object does not find itself.
        if(GameObject.FindWithTag("GameLoad") != null) {
            Destroy(this.gameObject);
        } else {
            this.tag = "GameLoad";
        }
    }
}

public class GameLoadClickBehavior : MonoBehaviour {
    void OnClick() {
        GameObject toLoad = GameObject.FindWithTag("GameLoad");
        if(toLoad == null) {
            toLoad = new GameObject();
            toLoad.AddComponent<GameLoadBehavior>();
        }
        // A new object made here gets its tag only when its Start runs.
        toLoad.GetComponent<GameLoadBehavior>().newLevel = false;
        toLoad.GetComponent<GameLoadBehavior>().filePath = gameObject.GetBehaviorAncestor<UILoadMenu>().GetFilePath();
        // Keeps the loader alive through the scene change so the game scene can read its fields.
        DontDestroyOnLoad(toLoad);
        Application.LoadLevel("MageTowerProject");
    }
}

public class GameNewClickBehavior : MonoBehaviour {
    void OnClick() {
        GameObject toLoad = GameObject.FindWithTag("GameLoad");
        if(toLoad == null) {
            toLoad = new GameObject();
            toLoad.AddComponent<GameLoadBehavior>();
        }
        toLoad.GetComponent<GameLoadBehavior>().newLevel = true;
        toLoad.GetComponent<GameLoadBehavior>().filePath = string.Empty;
        DontDestroyOnLoad(toLoad);
        Application.LoadLevel("MageTowerProject");
    }
}

public class GameSaveAsClickBehavior : MonoBehaviour {
    public UISaveMenu saveMenu;
    void OnClick() {
        GameObject obj = GameObject.FindWithTag("GameLoad");
        obj.GetComponent<GameLoadBehavior>().filePath = saveMenu.GetFilePath();
        obj.GetComponent<GameLoadBehavior>().newLevel = false;
        // The path is stored before this check because SaveFileExists and SaveGameRaw both read it
        // from the loader object.
        if(GameSaveClickBehavior.SaveFileExists()) {
            saveMenu.overwriteWindow.gameObject.SetActiveRecursively(true);
            // Shows the overwrite prompt instead of saving, so nothing is written on this branch.
            saveMenu.overwriteLabel.text = string.Format("[888888]{0}[-] already exists. Overwrite?", saveMenu.GetFileRawPath());
        } else {
            GameSaveClickBehavior.SaveGameRaw();
            saveMenu.gameObject.SetActiveRecursively(false);
        }
    }
}

public class GameSaveClickBehavior : MonoBehaviour {
    void OnClick() {
        SaveGameRaw();
    }
    public static void SaveGameRaw() {
        GameObject obj = GameObject.FindWithTag("GameLoad");
        // Does nothing when there is no loader object.
        if (obj != null) {
            LevelSerializer.Save(LevelRender.Active.RenderData, obj.GetComponent<GameLoadBehavior>().filePath);
            if(LevelRender.Active.IsDemo && LevelRender.Active.DemoSave != null) {
                LevelRender.Active.DemoSave.SetActiveRecursively(true);
            }
        }
    }

    public static bool SaveFileExists() {
        GameObject obj = GameObject.FindWithTag("GameLoad");
        if (obj == null) {
            return false;
        }
        // Returns false when there is no loader; otherwise it tests the stored path as given, and
        // a relative path resolves against the working directory.
        return System.IO.File.Exists(obj.GetComponent<GameLoadBehavior>().filePath);
    }
}

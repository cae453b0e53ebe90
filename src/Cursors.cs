/*
 * Draws named cursor meshes immediately, using one shared material tinted by a static color.
 * Update, which also runs in edit mode, registers this component as the static instance and
 * rebuilds the name-to-mesh lookup from the inspector array. Static Draw then looks up the mesh
 * and renders it at once, so it needs an instance that has already run Update.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Cursors : MonoBehaviour {
    public Material cursorMaterial;
    public CursorDef[] cursors;

    public static Cursors Instance { get; private set; }
    public static Color Color { get { return Instance.color; } set { Instance.color = value; } }
    
    Color color;
    Dictionary<string, Mesh> cursorDict = new Dictionary<string, Mesh>();

    public Mesh Get(string name) {
        return cursorDict.ContainsKey(name) ? cursorDict[name] : null;
    }
        
    public void Update() {
        Instance = this;
        // The lookup is rebuilt only when its count differs from the array length. Entries that
        // are not ready keep the count lower, so the rebuild repeats every frame until they are
        // filled in.
        if (cursors != null && cursorDict.Count != cursors.Length) {
            cursorDict.Clear();
            for (int i = 0; i < cursors.Length; i ++) {
                if (cursors[i] != null && cursors[i].IsReady) {
                    cursorDict[cursors[i].name] = cursors[i].mesh;
                }
            }
        }
    }

    public static void Draw(string name, Vector3 position, Quaternion rotation) {
        if (Instance == null) {
            return;
        }
        if (!Instance.cursorDict.ContainsKey(name)) {
            return;
        }
        Instance.cursorMaterial.hideFlags = HideFlags.DontSave;
        Instance.cursorMaterial.SetColor("_Color", Instance.color);
        // Binds pass 0 with the current color; DrawMeshNow renders with whichever pass is set.
        Instance.cursorMaterial.SetPass(0);
        Mesh mesh = Instance.cursorDict[name];
        Graphics.DrawMeshNow(mesh, position, rotation);
    }
}

[System.Serializable]
public class CursorDef {
    public string name;
    public Mesh mesh;

    public bool IsReady {
        get {
            // An entry counts as ready only with a non-empty name and an assigned mesh.
            return name != null && name.Length > 0 && mesh != null;
        }
    }
}

// Stand-in for Ferr2D's path terrain: Ferr2D_Path keeps the path's points, Build keeps a copy of them as the built terrain.
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour {
    public List<Vector2> pathVerts = new List<Vector2>();
}

public class Ferr2DT_PathTerrain : MonoBehaviour {
    public List<Vector2> builtVerts = new List<Vector2>();

    public Ferr2D_Path Path {
        get {
            var path = GetComponent<Ferr2D_Path>();
            return path != null ? path : gameObject.AddComponent<Ferr2D_Path>();
        }
    }

    public void Build(bool aFullBuild) { builtVerts = new List<Vector2>(Path.pathVerts); }
}

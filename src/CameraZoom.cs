/*
 * Sets the orthographic size of the camera on this object and re-snaps each listed
 * SnapToScreenEdge so they follow the new view.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraZoom : MonoBehaviour
{
    public static CameraZoom instance;
    private Camera cam;
    [SerializeField]
    private List<SnapToScreenEdge> snappers;
    private void Awake()
    {
        instance = this;
        cam = GetComponent<Camera>();
        
    }
    /// <summary>
    /// The step is used directly as orthographicSize, which is half the view height in world units.
    /// </summary>
    public void ChangeZoom(int step)
    {
        cam.orthographicSize = step;
        for (int i = 0; i < snappers.Count; i++)
        {
            snappers[i].Snap();
            
        }
    }
    
}

using UnityEngine;

/// <summary>
///  Training court class, draggable in training UI.
/// </summary>
[RequireComponent(typeof(MeshCollider))]
public class TrainingCourt : MonoBehaviour
{
    [SerializeField]
    private Transform hitTarget;
    [SerializeField]
    private Transform standTarget;

    [SerializeField]
    private Camera camera; // Camera which will be used for calculation of mouse position.
    [SerializeField]
    private bool invertNorthSouth = false; // This option will be used for changing effect of north and south targets.

    private bool dragging = false;
    private Vector3 offset;
    private Vector3 mousePos;
    private Vector3 pos;
    private Ray ray;
    private float distance;
    private Plane dragPlane;

    /// <summary>
    /// Horizontal plane through the origin, so dragging maps the mouse onto the court floor at Y =
    /// 0.
    /// </summary>
    void Start()
    {
        // Init drag plane
        dragPlane = new Plane(Vector3.up, Vector2.zero); 
    }

    private Vector3 GetMousePos()
    {
        // Calculate Mouse ray
        ray = camera.ScreenPointToRay(Input.mousePosition);
        // Calculate a point of intersection of Mouse ray and drag plane.
        if (dragPlane.Raycast(ray, out distance))
        {
            // Get a point
            return ray.GetPoint(distance);
        }
        // A ray parallel to or facing away from the plane gives the origin, which falls between
        // the two half-court bands and so moves nothing.
        return Vector3.zero;
    }

    // Called while Mouse button has been hit.
    void OnMouseDown()
    {
        dragging = true;
        // Offset is stored but never applied when targets are moved.
        offset = transform.position - GetMousePos();
    }

    void Update()
    {
        // Do while Training court is being dragged
        if (dragging && Input.GetMouseButton(0))
        {
            // Calculate mouse postion
            mousePos = GetMousePos();
            // Points within 0.5 of Z = 0 move neither target, leaving a dead band along the centre
            // line.
            if (mousePos.z >= 0.5f)
            {
                // With invertNorthSouth set, the +Z half moves the stand target and the -Z half
                // the hit target.
                if (invertNorthSouth)
                {
                    // Update target.
                    pos = standTarget.position;
                    // Only X and Z follow the mouse; each target keeps its own height.
                    pos.x = mousePos.x;
                    pos.z = mousePos.z;
                    standTarget.position = pos;
                }
                else
                {
                    // Update target.
                    pos = hitTarget.position;
                    pos.x = mousePos.x;
                    pos.z = mousePos.z;
                    hitTarget.position = pos;
                }
            }
            else if (mousePos.z <= -0.5f)
            {
                if (invertNorthSouth)
                {
                    // Update target.
                    pos = hitTarget.position;
                    pos.x = mousePos.x;
                    pos.z = mousePos.z;
                    hitTarget.position = pos;
                }
                else
                {
                    // Update target.
                    pos = standTarget.position;
                    pos.x = mousePos.x;
                    pos.z = mousePos.z;
                    standTarget.position = pos;
                }
            }
        }
        else
        {
            // Drag is off.
            dragging = false;
        }
    }
}

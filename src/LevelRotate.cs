/*
 * Turns the steering wheel's Rigidbody2D to follow a pointer dragged around it. Pointer-down
 * stores the offset between the wheel's angle and the pointer's angle, drags update the target,
 * and FixedUpdate eases toward it with LerpAngle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelRotate : MonoBehaviour
{
    public GameObject steeringWheel;
    Rigidbody2D rb;

    private float zRot, angle, rotation;
    private bool move;

    private void Start()
    {
        rb = steeringWheel.GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {

        //地图旋转
        if (move)
            rb.MoveRotation(Mathf.LerpAngle(rb.rotation, rotation + zRot, 5f * Time.fixedDeltaTime));
    }

    public void OnPointerDown(BaseEventData data)
    {
        move = false;
        PointerEventData newData = data as PointerEventData;
        Vector3 pos = Camera.main.WorldToScreenPoint(steeringWheel.transform.position);
        angle = Mathf.Atan2(pos.x - newData.position.x, pos.y - newData.position.y);
        // zRot keeps the grab offset, so the target rotation+zRot starts equal to the wheel's
        // current angle. The wheel then turns by how far the pointer sweeps instead of snapping.
        zRot = steeringWheel.transform.eulerAngles.z - (-angle) * Mathf.Rad2Deg;
    }

    public void RotateWheel(BaseEventData data)
    {
        move = true;
        PointerEventData newData = data as PointerEventData;
        Vector3 pos = Camera.main.WorldToScreenPoint(steeringWheel.transform.position);
        angle = Mathf.Atan2(pos.x - newData.position.x, pos.y - newData.position.y);
        rotation = (-angle) * Mathf.Rad2Deg;
    }
}

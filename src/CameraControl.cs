/*
 * Turns this object about the world Y axis in fixed steps and zooms the main camera's field of
 * view. Update reads left and right input from the InputController singleton and the mouse wheel,
 * picks a target, and passes it to ChangeCameraPosition or ChangeCameraZoom. Those methods store
 * the target and speed in fields and start a coroutine that eases toward it each frame. The
 * coroutines read those fields on every step, so a newer call retargets any coroutine still
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public float rotationSpeed;
    public int numberOfCameraRotation;

    public float fovOffset = 10;
    public float cameraStep = 4;
    public float cameraSpeed = 0.1f;
    private float cameraFov;
    private float zoomSpeed;
    private float fovToGo;

    public bool invert;

    private int actualCameraPositionId;
    private float switchWait;
    private Quaternion rotationToGo;

    private float defaultFov;

    void Start()
    {
        // The starting field of view is the zoom ceiling, and scrolling can only narrow it, by at
        // most fovOffset.
        cameraFov = defaultFov = Camera.main.fieldOfView;
    }

    // Update is called once per frame
    void Update()
    {
        if (Singleton<InputController>.Instance.MoveCameraLeft)
        {
            MoveLeft();
        }
        if (Singleton<InputController>.Instance.MoveCameraRight)
        {
            MoveRight();
        }
        var scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0)
        {
            // Each wheel step is scaled by fovOffset*10/cameraStep. With the defaults, a scroll of
            // 0.1 gives 0.1*100/4 = 2.5 degrees, which is subtracted unless invert is set. The
            // result is clamped to [defaultFov - fovOffset, defaultFov], for example 50 to 60 for
            // a 60-degree camera.
            cameraFov = Mathf.Clamp(cameraFov + (scroll * (fovOffset * 10) / cameraStep) * (invert ? 1 : -1),defaultFov-fovOffset,defaultFov);
            ChangeCameraZoom(cameraFov, cameraSpeed);
        }
    }

    public void MoveLeft()
    {
        // Ids run from 0 to numberOfCameraRotation-1 and wrap, so moving left past the last id
        // returns to 0.
        if (actualCameraPositionId == numberOfCameraRotation - 1)
        {
            actualCameraPositionId = 0;
        }
        else
        {
            actualCameraPositionId++;
        }

        // 360 / numberOfCameraRotation is integer division. With 4 positions each step is 90
        // degrees, and id 3 targets a yaw of 270.
        ChangeCameraPosition(Quaternion.Euler(0, (360 / numberOfCameraRotation) * actualCameraPositionId, 0), rotationSpeed);
    }

    public void MoveRight()
    {

        // Moving right from id 0 wraps to the last id.
        if (actualCameraPositionId == 0)
        {
            actualCameraPositionId = numberOfCameraRotation - 1;
        }
        else
        {
            actualCameraPositionId--;
        }

        ChangeCameraPosition(Quaternion.Euler(0, (360 / numberOfCameraRotation) * actualCameraPositionId, 0), rotationSpeed);
    }



    #region Touch

    private IEnumerator CameraZoom()
    {
        // Each frame covers zoomSpeed of the remaining gap, so the approach slows near the target.
        // Once within 0.1 degrees it snaps exactly to fovToGo.
        while(Mathf.Abs(Camera.main.fieldOfView - fovToGo) > 0.1f)
        {
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView,fovToGo,zoomSpeed);
            yield return null;
        }

        Camera.main.fieldOfView = fovToGo;
    }



    private IEnumerator ChangeCamera()
    {

        // The Euler angles are compared as vectors. The rotation is slerped by the fraction
        // switchWait each frame until they are within 0.1, then set exactly to the target.
        while (Vector3.Distance(transform.rotation.eulerAngles, rotationToGo.eulerAngles) > 0.1)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, rotationToGo, switchWait);
            yield return null;
        }

        transform.rotation = rotationToGo;
    }



    #endregion

    #region Change Camera

    public void ChangeCameraPosition(Quaternion rotationToGo, float switchWait)
    {
        this.switchWait = switchWait;
        this.rotationToGo = rotationToGo;
        StartCoroutine(ChangeCamera());
    }


    public void ChangeCameraZoom(float fovToGo, float zoomSpeed)
    {
        this.fovToGo = fovToGo;
        this.zoomSpeed = zoomSpeed;
        StartCoroutine(CameraZoom());
    }

    #endregion
}

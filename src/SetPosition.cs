/*
 * Moves the camera between a free touch-controlled view and several fixed framings, using DOTween
 * to animate position, field of view, rotation and the projection matrix. Paired methods such as
 * change and changeWatering share the Set flag: the first call turns TouchCamera off, stores the
 * current field of view in fov and flies to an offset from Positions. The second call tweens back
 * to TouchCamera.pos and the stored fov, then hands control back through gm.DefaultTouch.
 * MachineView and MachineViewClose signal GameManager.machineview, which TouchCamera.Update
 * checks. The Buy methods frame a shop area, start the purchase and outline the matching objects.
 */
using DG.Tweening;
using UnityEngine;

public class SetPosition : MonoBehaviour
{
    public float speed;
    public GameObject Positions, Boundries,
        FruitsView, VegetablesView, Machineview,
        CropsView, HenView, CowView;
    public GameObject Camera;
    CameraProjectionChange projection;
    /// <summary>
    /// Set is true while the free view is active, so change and changeWatering toggle between
    /// entering and leaving a framed view. Both methods use the same flag, so whichever runs next
    /// decides the direction.
    /// </summary>
    bool Set=true,size = true;
    bool onetime=false;
    public GameObject old_position;
    public GameObject field;
    private int click_counter;
    public GameObject Tractor;
    public GameObject Tractor_Controls;
    Camera camera;
    GameManager gm;
    Vector3[] path;
    public Vector3 default_angle;
    public Vector3 distance;
    public Vector3 focus_distance;
    public Vector3 watering_distance;
    Matrix4x4 orthoMat, persMat;
    bool currentlyOrthographic;
    AxisConstraint axisconstraint = AxisConstraint.Z;
    Vector3 position = new Vector3(0, 0, 0);
    public float ProjectionChangeTime = 0.5f;
    public bool changeprojection = true;
    /// <summary>
    /// Holds the field of view captured on entry to a framed view, so the matching exit can tween
    /// back to it.
    /// </summary>
    float fov = 10;
    private void Start()
    {
        camera = GetComponent<Camera>();
        projection = GetComponent<CameraProjectionChange>();
        onetime = false;
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    public void change()
    {
        if (Set)
        {
            // The position is Positions plus the distance offset: Positions at (10,0,5) with
            // distance (0,20,-30) gives (10,20,-25). LookAt runs on every tween step, so the
            // camera stays aimed at Positions while it moves.
            Set = false;
            GetComponent<TouchCamera>().enabled = false;

            Tractor.SetActive(true);
            position.x = Positions.transform.position.x + distance.x;
            position.y = Positions.transform.position.y + distance.y;
            position.z = Positions.transform.position.z + distance.z;
            fov = Camera.GetComponent<Camera>().fieldOfView;
            Camera.GetComponent<Camera>().DOFieldOfView(25, ProjectionChangeTime).SetEase(Ease.Linear);
            Camera.transform.DOMove(position, ProjectionChangeTime).SetEase(Ease.Linear).OnUpdate(()=> { Camera.transform.LookAt(Positions.transform); });

        }
        else
        {
            Set = true;
            Tractor.SetActive(false);
            Camera.GetComponent<Camera>().DOFieldOfView(fov, ProjectionChangeTime).SetEase(Ease.Linear);
            // Returns to the last position stored in TouchCamera.pos. On completion, pos is
            // refreshed from this object's transform, so TouchCamera's easing in PanCamera starts
            // from where the camera actually ended up.
            Camera.transform.DOLocalMove(GetComponent<TouchCamera>().pos, ProjectionChangeTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                GetComponent<TouchCamera>().pos = GetComponent<Transform>().position;
                gm.DefaultTouch();
            });
            Camera.transform.DORotate(default_angle, ProjectionChangeTime).SetEase(Ease.Linear);
        }
    }
 

    public void changeWatering()
    {

        if (Set)
        {
            Set = false;
            GetComponent<TouchCamera>().enabled = false;
            position.x = Positions.transform.position.x + watering_distance.x;
            position.y = Positions.transform.position.y + watering_distance.y;
            position.z = Positions.transform.position.z + watering_distance.z;
            fov = Camera.GetComponent<Camera>().fieldOfView;
            Camera.GetComponent<Camera>().DOFieldOfView(25, ProjectionChangeTime).SetEase(Ease.Linear);
            // RotateAround is given its target and enabled only after the move finishes, so
            // orbiting does not compete with the approach tween.
            Camera.transform.DOMove(position, ProjectionChangeTime).SetEase(Ease.Linear).
                OnUpdate(() => { Camera.transform.LookAt(Positions.transform); }).OnComplete(()=> {
                    GetComponent<RotateAround>().SetTarget(Positions.transform);
                    GetComponent<RotateAround>().enabled = true;
                });


        }
        else { Set = true;
            // The target is cleared and orbiting disabled before the return tweens start, so
            // RotateAround no longer moves the camera while it flies back.
            GetComponent<RotateAround>().target=null;
            GetComponent<RotateAround>().enabled =false;
            Camera.GetComponent<Camera>().DOFieldOfView(fov, ProjectionChangeTime).SetEase(Ease.Linear);
            Camera.transform.DOLocalMove(GetComponent<TouchCamera>().pos, ProjectionChangeTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                GetComponent<TouchCamera>().pos = GetComponent<Transform>().position;
                gm.DefaultTouch();

            });
            Camera.transform.DORotate(default_angle, ProjectionChangeTime).SetEase(Ease.Linear);
        }



    }
    /// <summary>
    /// Builds both projection matrices by briefly switching the orthographic flag and calling
    /// ResetProjectionMatrix, so Unity computes each default matrix. The flag is then restored, so
    /// the tween starts from the current mode, and MatrixLerp flips the mode at the end.
    /// </summary>
    public void ChangeProjection()
    {

        currentlyOrthographic = GetComponent<Camera>().orthographic;


        if (currentlyOrthographic)
        {

            orthoMat = GetComponent<Camera>().projectionMatrix;
            GetComponent<Camera>().orthographic = false;
            GetComponent<Camera>().ResetProjectionMatrix();
            persMat = GetComponent<Camera>().projectionMatrix;
        }
        else
        {

            persMat = GetComponent<Camera>().projectionMatrix;
            GetComponent<Camera>().orthographic = true;
            GetComponent<Camera>().ResetProjectionMatrix();
            orthoMat = GetComponent<Camera>().projectionMatrix;
        }


        GetComponent<Camera>().orthographic = currentlyOrthographic;


        if (currentlyOrthographic)
        {
            MatrixLerp(orthoMat, persMat, ProjectionChangeTime);
        }
        else
        {
            MatrixLerp(persMat, orthoMat,  ProjectionChangeTime);
        }
    }

    /// <summary>
    /// Runs four parallel tweens, one for each matrix row, all with duration t. Every lambda
    /// captures the same local newMatrix, so each row update writes into one shared matrix that is
    /// reassigned to the camera on each step.
    /// </summary>
    void MatrixLerp(Matrix4x4 from, Matrix4x4 to, float t)
    {
        Matrix4x4 newMatrix = from;
        Vector4 row0 = from.GetRow(0);
        Vector4 row1 = from.GetRow(1);
        Vector4 row2 = from.GetRow(2);
        Vector4 row3 = from.GetRow(3);
        DOTween.To((() => { return row0; })
           , (x) => { row0 = x; }, (to.GetRow(0)), t).OnUpdate(()=>
        {
            newMatrix.SetRow(0, row0);
            GetComponent<Camera>().projectionMatrix = newMatrix;
        }).SetEase(Ease.Linear);
        DOTween.To((() => { return row1; })
           , (x) => { row1 = x; }, (to.GetRow(1)), t).OnUpdate(() =>
           {
               newMatrix.SetRow(1, row1);
               GetComponent<Camera>().projectionMatrix = newMatrix;
           }).SetEase(Ease.Linear);
        DOTween.To((() => { return row2; })
           , (x) => { row2 = x; }, (to.GetRow(2)), t).OnUpdate(() =>
           {
               newMatrix.SetRow(2, row2);
               GetComponent<Camera>().projectionMatrix = newMatrix;
           }).SetEase(Ease.Linear);
        DOTween.To((() => { return row3; })
           , (x) => { row3 = x; }, (to.GetRow(3)), t).OnUpdate(() =>
           {
               newMatrix.SetRow(3, row3);
               GetComponent<Camera>().projectionMatrix = newMatrix;
           }).OnComplete(()=> {
               GetComponent<Camera>().orthographic = !currentlyOrthographic;
               GetComponent<Camera>().ResetProjectionMatrix();
           }).SetEase(Ease.Linear);

    }


    public void MachineView()
    {
        // Places the camera 56 units behind Positions on z at a fixed height of 60 and narrows the
        // field of view to 10. Setting gm.machineview makes TouchCamera.Update skip all touch
        // input.
        size= false;
        GetComponent<TouchCamera>().enabled = false;
        position = Positions.transform.position;
        position.z = Positions.transform.position.z  - 56;
        position.y = 60;
        fov = Camera.GetComponent<Camera>().fieldOfView;
        Camera.GetComponent<Camera>().DOFieldOfView(10, ProjectionChangeTime).SetEase(Ease.Linear);
        Camera.transform.DOLocalMove(position, ProjectionChangeTime).SetEase(Ease.Linear);
        gm.machineview = true;


    }
    void UpdateOrthographicCameraSize(float size)
    {
        camera.orthographicSize = size;
    }

   

    /// <summary>
    /// Clears machineview and tweens the field of view back to the value MachineView stored.
    /// Position is not tweened here.
    /// </summary>
    public void MachineViewClose()
    {
        gm.machineview = false;
        size = true;

        GetComponent<TouchCamera>().enabled = true;
        Camera.GetComponent<Camera>().DOFieldOfView(fov, ProjectionChangeTime).SetEase(Ease.Linear);
    }
    /// <summary>
    /// Only y comes from focus_distance; x follows the target and z is offset from it. The result
    /// is also written to TouchCamera.pos, so panning resumes from the new spot instead of pulling
    /// back.
    /// </summary>
    public void FocusOnObject(Transform trans)
    {
        position.x = trans.position.x;
        position.y = focus_distance.y;
        position.z = trans.position.z + focus_distance.z;
        Camera.transform.DOLocalMove(position, ProjectionChangeTime).SetEase(Ease.Linear);
        GetComponent<TouchCamera>().pos = position;

    }
    /// <summary>
    /// The fov parameter hides the field of the same name and is added as an extra z offset. For a
    /// target at z 40, focus_distance.z of -20 and fov 5, the camera goes to z 25.
    /// </summary>
    public void FocusOnObject(Transform trans, float fov)
    {
        position.x = trans.position.x;
        position.y = focus_distance.y;
        position.z = trans.position.z + focus_distance.z + fov;
        Camera.transform.DOLocalMove(position, ProjectionChangeTime).SetEase(Ease.Linear);
        GetComponent<TouchCamera>().pos = position;
    }
    public void FocusOnObjectWithFov(Transform trans)
    {
        // Kills any running tweens on the camera transform before starting the new move. Half of
        // this object's field of view is added to z: a view of 30 pushes the camera 15 further.
        Camera.transform.DOKill();
        position.x = trans.position.x;
        position.y = focus_distance.y;
        position.z = trans.position.z + focus_distance.z+GetComponent<Camera>().fieldOfView/2;
        Camera.transform.DOLocalMove(position, ProjectionChangeTime).SetEase(Ease.Linear);
        GetComponent<TouchCamera>().pos = position;
    }
    /// <summary>
    /// Widens the view, frames the fruit area, starts the purchase with the "TreeFields" key and
    /// outlines every Fruits instance in the scene.
    /// </summary>
    public void BuyFruits()
    {

        Camera.GetComponent<Camera>().DOFieldOfView(30, ProjectionChangeTime).SetEase(Ease.Linear);
        FocusOnObject(FruitsView.transform);
        GetComponent<BuyItems>().buy("TreeFields");
        Fruits[] fruits = FindObjectsOfType<Fruits>();
        for (int i = 0; i < fruits.Length; i++) { fruits[i].Outline(); }
    }
    public void BuyCrops()
    {

        Camera.GetComponent<Camera>().DOFieldOfView(25, ProjectionChangeTime).SetEase(Ease.Linear);
        FocusOnObject(CropsView.transform);
        GetComponent<BuyItems>().buy("Crops");
        Crops[] crops = FindObjectsOfType<Crops>();
        for (int i = 0; i < crops.Length; i++) { crops[i].Outline(); }
    }
    public void BuyVegetables()
    {

        Camera.GetComponent<Camera>().DOFieldOfView(30, ProjectionChangeTime).SetEase(Ease.Linear);
        FocusOnObject(VegetablesView.transform);
        GetComponent<BuyItems>().buy("Vegetable");
        Vegetable[] vegetables = FindObjectsOfType<Vegetable>();
        for (int i = 0; i < vegetables.Length; i++) { vegetables[i].Outline(); }

    }

    public void BuyMachines()
    {
        GetComponent<BuyItems>().buy("Machine");

    }

    public void BuyAnimals()
    {
        Shop shop = gm.Shop.GetComponent<Shop>();
        Camera.GetComponent<Camera>().DOFieldOfView(20, ProjectionChangeTime).SetEase(Ease.Linear);

        GetComponent<BuyItems>().BuyAnimals();
        // The framing is chosen by the name of the selected shop animal. Names other than "Hen"
        // and "Cow" only get the field-of-view change and the BuyItems call.
        if (shop.animal[shop.pressedbtn].Name == "Hen")
        {
            FocusOnObjectWithFov(HenView.transform);
            HenView.GetComponent<AnimalsCart>().Buy();
        }
        else if (shop.animal[shop.pressedbtn].Name == "Cow")
        {
            FocusOnObjectWithFov(CowView.transform);
            CowView.GetComponent<AnimalsCart>().Buy();
        }
    }

}

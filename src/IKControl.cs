/*
 * Bends a chain of three bones (first, second and last) toward a target bone on the player in each
 * late update. Start caches the target and the bone lengths and creates two helper objects under
 * the first bone: an aim pivot, and a child that carries a rotation while the pivot turns toward
 * the target. Every _setNewIKLatency seconds, IKEnableLateUpdate computes a new goal for each
 * enabled bone and hands it to that bone's IKParameters, which tweens toward it each frame.
 * Activate and Deactivate cancel pending delayed calls and schedule the change after a random
 * delay of up to 0.1 s; deactivation first eases the bones back toward their animation for one
 * second.
 */
using Ellerel.Animation.CustomStructure;
using UnityEngine;

public class IKControl : MonoBehaviour
{
    /// <summary>
    /// Seconds between new goal computations; the frames in between only advance the existing
    /// tweens.
    /// </summary>
    [SerializeField] private float _setNewIKLatency = .5f;


    [SerializeField]
    private Transform _target;

    private Transform _IKTransform;
    private Transform _IKRotation;
    private float _firstNodeDistance;
    private float _secondNodeDistance;
    private float _rootToLastNodeDistance;


    private float _accuLatency;


    [SerializeField]
    private IKParameters _firstNodeIK;
    [SerializeField]
    private IKParameters _secondNodeIK;
    [SerializeField]
    private IKParameters _lastNodeIK;



    [SerializeField]
    private bool _enable = false;

    [SerializeField]
    private bool _goingToDisable = false;

    private bool _gizmoIKTransform;
    private bool _gizmoIKRotation;

	protected virtual void Start()
	{
        // The target is found by a fixed child path under the player's AM transform; if the path
        // is missing, Find returns null and LateUpdate does nothing.
        _target = PlayerCtrlPhase4.Instance.AM.transform.Find("Pim_WorldJoint/spine1_loResSpine1");


        Transform firstNode = _firstNodeIK.Node.GetTransform();
        Transform secondNode = _secondNodeIK.Node.GetTransform();
        Transform lastNode = _lastNodeIK.Node.GetTransform(); 

        GameObject IK = new GameObject(firstNode.name + "_IK");
        _IKTransform = IK.transform;
        // Parented to the first bone so the pivot moves with the chain; its child _IKRotation
        // turns whenever the pivot is re-aimed.
        _IKTransform.parent = firstNode;

        GameObject IK_Rotation = new GameObject(firstNode.name + "_Rotation");
        _IKRotation = IK_Rotation.transform;
        _IKRotation.parent = _IKTransform;

        _firstNodeDistance = Vector3.Distance(firstNode.position, secondNode.position);
        _secondNodeDistance = Vector3.Distance(secondNode.position, lastNode.position);
        // Full reach of the chain, used to clamp the target distance so the cosine step below
        // stays in range.
        _rootToLastNodeDistance = _firstNodeDistance + _secondNodeDistance;
    }

    /// <summary>
    /// Cancels every pending activation or deactivation step, then switches on after a random delay
    /// of 0 to 0.1 s.
    /// </summary>
    public virtual void Activate()
    {
        EllerelExtensions.RemoveDelayCall(this, DoActive);
        EllerelExtensions.RemoveDelayCall(this, DoDeactivate);
        EllerelExtensions.RemoveDelayCall(this, Deactivate);
        EllerelExtensions.RemoveDelayCall(this, DoGonnaDeactive);

        float randTime = Random.Range(0, 0.1f);

        EllerelExtensions.SetDelayCall(this, randTime, DoActive);
    }

    private void DoActive()
    {
        _enable = true;
        _goingToDisable = false;
    }

    public virtual void Deactivate()
    {
        EllerelExtensions.RemoveDelayCall(this, DoActive);
        EllerelExtensions.RemoveDelayCall(this, Deactivate);
        EllerelExtensions.RemoveDelayCall(this, DoGonnaDeactive);

        float randTime = Random.Range(0, 0.1f);
        EllerelExtensions.SetDelayCall(this, randTime, DoDeactivate);
    }

    /// <summary>
    /// Skips all delays: the goals are reset to the current bone rotations and the control switches
    /// off in the same call, with no one-second ease-back.
    /// </summary>
    public void DeactiveImmediately()
    {
        EllerelExtensions.RemoveDelayCall(this, DoActive);
        EllerelExtensions.RemoveDelayCall(this, Deactivate);
        EllerelExtensions.RemoveDelayCall(this, DoGonnaDeactive);

        _goingToDisable = true;

        if (gameObject == null)
        {
            DoGonnaDeactive();
            return;
        }

        _firstNodeIK.SetOriginalRotationGoal();
        _secondNodeIK.SetOriginalRotationGoal();
        _lastNodeIK.SetOriginalRotationGoal();

        DoGonnaDeactive();
    }

    /// <summary>
    /// Sets new goals at the current bone rotations, runs in the going-to-disable mode, and
    /// switches off one second later.
    /// </summary>
    private void DoDeactivate()
    {
        _goingToDisable = true;

        // A destroyed component or object compares equal to null under Unity's overloaded
        // operator, so in that case the control switches off directly.
        if (this == null || gameObject == null)
        {
            DoGonnaDeactive();
            return;
        }



        _firstNodeIK.SetOriginalRotationGoal();
        _secondNodeIK.SetOriginalRotationGoal();
        _lastNodeIK.SetOriginalRotationGoal();

        EllerelExtensions.SetDelayCall(this, 1.0f, DoGonnaDeactive);
    }

    void DoGonnaDeactive()
    {
        _enable = false;
        _goingToDisable = false;
    }


    protected virtual void LateUpdate()
    {
        if (!_enable)
            return;

        if (_target == null)
            return;

        // In the ease-back phase each bone blends and feeds its animated rotation back as the next
        // goal, and no IK is computed.
        if (_goingToDisable)
        {
            _firstNodeIK.GonnaDisable_LateUpdate();
            _secondNodeIK.GonnaDisable_LateUpdate();
            _lastNodeIK.GonnaDisable_LateUpdate();
            return;
        }

        IKEnableLateUpdate();
    }

    void IKGonnaDisableLateUpdate()
    {
        
    }
    
    void IKEnableLateUpdate()
    {
        _firstNodeIK.LateUpdate();
        _secondNodeIK.LateUpdate();
        _lastNodeIK.LateUpdate();
        
        // When the random value is below 0.2 (about one frame in five), the method returns before
        // the latency timer advances, which stretches and jitters the interval between goal
        // updates.
        float randNeedOpen = Random.Range(0.0f, 1.0f);
        if(randNeedOpen < 0.2f)
            return ;

        _accuLatency += Time.deltaTime;
        if (_accuLatency < _setNewIKLatency)
            return;
        _accuLatency = 0.0f;
        
        if (_firstNodeIK.Enable)
        {
            Transform node = _firstNodeIK.Node.GetTransform();///表示IK关节链骨头的变换
            Quaternion originalRotation = node.rotation;///关节链骨头的最初始方向

            ///让IK目标的位置设定为关节链骨头的位置，也依照关节链骨头自己最初始的朝向来进行设定
            _IKTransform.position = node.position;
            // The pivot is first aimed along the bone toward the second bone, so the child
            // rotation is set relative to that axis before the pivot swings toward the target.
            _IKTransform.LookAt(_secondNodeIK.Node.GetTransform());
            
            _IKRotation.position = node.position;///得出此IK关节链骨头的目标旋转，其设定的方式，也是全部IK都是朝向，自己接续的下一个骨头（骨骼层级）
            if (_firstNodeIK.usingCustomLocRot)//local, follow parent
                _IKRotation.localRotation = _firstNodeIK.customLocRot;
            else
                _IKRotation.rotation = node.rotation;///如果对1号进行的IK是让整个骨头(例如O脚和X脚)的方向修正,那么就让IKRotation物件的方向等于节点骨头自己的方向，让IK子物件由根IK物件自己当起来
            
            _IKTransform.LookAt(_target);//IK物件要朝向一个动态的目标
            // The bone now points along the pivot's aim at the target; its animated rotation is
            // restored further down, once the bend has been measured.
            node.rotation = _IKRotation.rotation;

            float lastNodeToTargetDistance = Vector3.Distance(node.position, _target.position);
            // Clamps just under full reach. Example: lengths 1 and 1 with the target 3 away use
            // 1.99999.
            lastNodeToTargetDistance = Mathf.Min(lastNodeToTargetDistance, _rootToLastNodeDistance - 0.00001f);



            // Law of cosines: (a² - b² + c²) / (2c) is the first segment's projection on the line
            // to the target, and dividing by a gives the bend cosine. Example: a = b = 1 and c =
            // √2 give 0.707, an angle of 45°, converted from radians by 57.29578.
            float cosAngle = (_firstNodeDistance * _firstNodeDistance
                - _secondNodeDistance * _secondNodeDistance +
                lastNodeToTargetDistance * lastNodeToTargetDistance) /
                (2f * lastNodeToTargetDistance);
            float angle = Mathf.Acos(cosAngle / _firstNodeDistance) * 57.29578f;

            //inverse rotation to original

            //back from outside to inside, avoid spine concave problem. (Don't change it!)
            node.RotateAround(transform.position, transform.forward, -angle);

            //smooth
            Quaternion smoothRotation = Quaternion.Lerp(originalRotation, node.rotation, _firstNodeIK.Weight);
            // The bone goes back to its animated rotation; only smoothRotation is passed on as a
            // goal, and IKParameters applies it later.
            node.rotation = originalRotation;


            //dirty filter
            float rotateAngle = Quaternion.Angle(node.rotation, smoothRotation);
            // A goal that would turn the bone by less than IgnoreJaggyAngle or more than MaxAngle
            // degrees is dropped, and the previous goal stays.
            if (_firstNodeIK.MaxAngle >= rotateAngle && rotateAngle >= _firstNodeIK.IgnoreJaggyAngle)
                _firstNodeIK.SetNewRotationGoal(smoothRotation);
        }

        // The second and last bones get no bend; they only aim through the pivot toward the
        // target, blended by Weight.
        if (_secondNodeIK.Enable)
        {
            Transform node = _secondNodeIK.Node.GetTransform();

            _IKTransform.position = node.position;
            _IKTransform.LookAt(_lastNodeIK.Node.GetTransform());
            
            
            _IKRotation.position = node.position;


            _IKRotation.position = node.position;
            if(_secondNodeIK.usingCustomLocRot)
                _IKRotation.localRotation = _secondNodeIK.customLocRot;
            else
                _IKRotation.rotation = node.rotation;//如果對2號進行的IK是帶動全身，IKRotation物件的方向等於自己的方向，讓IK子物件由根IK物件自己當起來(視覺上的效果不明顯)


            _IKTransform.LookAt(_target);///更改了IKTransForm方向之後，IKRotation方向自然改變

            Quaternion smoothRotation = Quaternion.Lerp(node.rotation, _IKRotation.rotation, _secondNodeIK.Weight);

            float rotateAngle = Quaternion.Angle(node.rotation, smoothRotation);
            if (_secondNodeIK.MaxAngle >= rotateAngle && rotateAngle >= _secondNodeIK.IgnoreJaggyAngle)
                _secondNodeIK.SetNewRotationGoal(smoothRotation);
        }

        if (_lastNodeIK.Enable)
        {
            Transform node = _lastNodeIK.Node.GetTransform();

            _IKTransform.position = node.position;
            _IKTransform.rotation = node.rotation;
            // The last bone's pivot is aligned with the bone's own forward axis rather than with a
            // following bone.
            _IKTransform.LookAt(node.position + node.forward);

            _IKRotation.position = node.position;
            if(_lastNodeIK.usingCustomLocRot)
                _IKRotation.localRotation = _lastNodeIK.customLocRot;
            else
                _IKRotation.rotation = node.rotation;


            _IKTransform.LookAt(_target);

            Quaternion smoothRotaion = Quaternion.Lerp(node.rotation, _IKRotation.rotation, _lastNodeIK.Weight);

            float rotateAngle = Quaternion.Angle(node.rotation, smoothRotaion);
            if (_lastNodeIK.MaxAngle >= rotateAngle && rotateAngle >= _lastNodeIK.IgnoreJaggyAngle)
                _lastNodeIK.SetNewRotationGoal(smoothRotaion);


        }
    }

    private void OnDrawGizmos()
    {


    }
}

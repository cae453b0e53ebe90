/*
 * Orbits a camera rig around a pivot while the left mouse button is held outside a central screen
 * rectangle, turning faster the farther the pointer is from that rectangle. Update asks
 * IsInCenterArea for the side and for a 0–1 distance. It scales the rate by that distance and by
 * unscaled frame time, then clamps the running total between the right and left limits. Activate,
 * Deactivate and Update do nothing unless _forceEnable is set. When it is set, Deactivate disables
 * the component and tweens the rig back to zero local position and identity rotation over 0.25
 * seconds.
 */
namespace Ellerel.Utility
{
    using UnityEngine;
    using DG.Tweening;

    public class CameraPanningInDragging : MonoBehaviour
    {
        private static CameraPanningInDragging Instance;

        [SerializeField]
        private Transform _rotateCenter;
        [SerializeField]
        private Transform _cameraRootNode;

        [Tooltip( "A square area in the center of screen, using percent as variable." )]
        [SerializeField]
        private Vector2 _centerArea;
        [SerializeField]
        private float _increaseRate;

        [SerializeField]
        private float _maxRightAngle;
        [SerializeField]
        private float _maxLeftAngle;

        /// <summary>
        /// Sum of every rotation applied since Activate; it is kept within [-_maxRightAngle,
        /// _maxLeftAngle].
        /// </summary>
        private float _accuRotateAngle;

        private Tween _tweenPos;
        private Tween _tweenRot;
        private static Vector3 PIVOT_LOCAL_POSTION = Vector3.zero;
        private static Quaternion PIVOT_LOCAL_ROTATION = Quaternion.identity;

        public bool _forceEnable = false;

        private void Awake()
        {
            Instance = this;

            if( _cameraRootNode == null )
            {
                _cameraRootNode = Camera.main.transform;
            }

            // Placeholder tweens, so the Kill calls in the tween helpers always have an object to
            // act on.
            _tweenPos = DOTween.To( ()=>0f ,x=> x = 0f,0f,0 );
            _tweenRot = DOTween.To( ()=>0f ,x=> x = 0f,0f,0 );

            // With _forceEnable false this call returns at once, so the component stays enabled
            // and Update simply exits each frame.
            Deactivate();
        }

        public void Activate()
        {
            if( !_forceEnable ){ return; }

            this.enabled = true;
            _accuRotateAngle = 0;

        }

        public void Deactivate()
        {
            if( !_forceEnable ){ return; }
            this.enabled = false;

            this.TweenCameraLocPos( PIVOT_LOCAL_POSTION, 0.25f, 0f );
            this.TweenCameraLocRot( PIVOT_LOCAL_ROTATION, 0.25f, 0f );
        }

        void Update()
        {
            if( !_forceEnable ){ return; }

            if( !Input.GetMouseButton( 0 ) )
            {
                return;
            }
            bool isInRightArea;
            float distanceToCenter;
            if( this.IsInCenterArea( out isInRightArea, out distanceToCenter ) ){
                return;
            }
            if( isInRightArea ){
                Debug.Log("PressInRight");
            }
            // A pointer right of center gives a negative angle. For example, rate 60, a frame of
            // 0.016 s and distance 0.5 give 60*0.016*0.5 = 0.48 degrees.
            float yRotateAngle = isInRightArea ? -_increaseRate * Time.unscaledDeltaTime * distanceToCenter : _increaseRate * Time.unscaledDeltaTime * distanceToCenter ;

            // Trims the step so the total lands exactly on the limit. With a total of -29.8, a
            // step of -0.48 and a right limit of 30, the step becomes -0.2 and the total -30.
            if( _accuRotateAngle + yRotateAngle < -_maxRightAngle ){
                yRotateAngle = -_maxRightAngle - _accuRotateAngle;
            }
            else if( _accuRotateAngle + yRotateAngle > _maxLeftAngle ){
                yRotateAngle = _maxLeftAngle  - _accuRotateAngle;
            }

            _accuRotateAngle += yRotateAngle;

            _cameraRootNode.RotateAround( _rotateCenter.position, _rotateCenter.up, yRotateAngle );
        }

        private bool IsInCenterArea( out bool isInRightArea, out float distanceToCenter )
        {
            var mousePosInPixel = (Vector2)Input.mousePosition;
            // pixelWidth and pixelHeight are ints, so /2 truncates; a 1920x1080 view gives a
            // center of (960,540).
            var centerPosInPixel = new Vector2( Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2 );

            // Half-extents of the rectangle, as fractions of half the screen: _centerArea
            // (0.2,0.2) on 1920x1080 gives 192 by 108 pixels.
            var rectWidth = Camera.main.pixelWidth / 2  * _centerArea.x;
            var rectHeight = Camera.main.pixelHeight / 2 * _centerArea.y;

            isInRightArea = mousePosInPixel.x > centerPosInPixel.x;

            var checkRect = new Rect( centerPosInPixel.x - rectWidth, centerPosInPixel.y + rectHeight, rectWidth * 2 , rectHeight * 2 );
            // Setting center moves the rectangle, so only the size passed above matters. In the
            // example it spans x 768–1152 and y 432–648.
            checkRect.center = centerPosInPixel;

            System.Func< Vector2, Rect, float > checkDistance = EllerelExtensions.DistancePointToRectangle;

            distanceToCenter = checkDistance( mousePosInPixel, checkRect );
            // Divides by the value the same function returns for the midpoint of the screen's
            // right edge, then clamps the result to 0–1.
            var MAX_DIS = checkDistance(new Vector2(Camera.main.pixelWidth,Camera.main.pixelHeight/2), checkRect);
            distanceToCenter = Mathf.Clamp(distanceToCenter/MAX_DIS,0,1);

            // The bounds are inclusive, so a pointer exactly on an edge counts as inside and
            // causes no rotation.
            var isInRect = mousePosInPixel.x <= checkRect.xMax && mousePosInPixel.x >= checkRect.xMin && mousePosInPixel.y <= checkRect.yMax && mousePosInPixel.y >= checkRect.yMin;
                    
            return isInRect;
        }
        
        private void TweenCameraLocPos( Vector3 to, float duration, float delay = 0f, bool ignoreScale = true, System.Action callback = null )
        {
            if( _tweenPos != null ){
                _tweenPos.Kill();
            }
            _tweenPos = DOTween.To( () => _cameraRootNode.transform.localPosition, x => _cameraRootNode.transform.localPosition = x, to, duration )
                .SetDelay( delay )
                .SetUpdate( ignoreScale )
                .SetAutoKill();

            _tweenPos.OnComplete( ()=>
            {
                if( callback != null ){ callback(); }
            } );
        }
    
        private void TweenCameraLocRot( Vector3 to, float duration, float delay = 0f, bool ignoreScale = true, System.Action callback = null )
        {
            this.TweenCameraLocRot( Quaternion.Euler(to), duration, delay, ignoreScale, callback );
        }

        private void TweenCameraLocRot( Quaternion to, float duration, float delay = 0f, bool ignoreScale = true, System.Action callback = null )
        {
            if( _tweenRot != null ){
                _tweenRot.Kill();
            }

            // The end value is passed to the tween as Euler angles.
            _tweenRot = DOTween.To( () => _cameraRootNode.transform.localRotation, x => _cameraRootNode.transform.localRotation = x, to.eulerAngles, duration )
                .SetDelay( delay )
                .SetUpdate( ignoreScale )
                .SetAutoKill();

            _tweenRot.OnComplete( ()=>
            {
                if( callback != null ){ callback(); }
            } );
        }

        public static CameraPanningInDragging Get()
        {
            // Returns the most recently awakened instance, or null if no instance has run Awake
            // yet.
            return Instance;
        }
    }

}

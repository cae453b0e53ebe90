/*
 * Shows one of several boss projectile shapes and handles its trails, its flying sound and player
 * contact. SetObject picks the visible child and, for bombs, restarts the bomb trail and starts a
 * looping flying sound when an event path resolves. Deactivate, which also runs on destroy, clears
 * the trails and smoke and stops and releases that sound. Initial tints the citizen renderers only
 * when a color preset is passed. OnBodyTriggerEnter forwards player contact to the spawner.
 */
using UnityEngine;
using FMOD.Studio;

using Ellerel.Utility.CustomStructure;
using PigeonCoopToolkit.Effects.Trails;

public class RunnerBossProjectileObject : MonoBehaviour
{
	[SerializeField] private Transform _moveRoot;
	[SerializeField] private Transform _heightRoot;
	[SerializeField] private GameObject _regularBomb;
	[SerializeField] private GameObject _lShapeObject;
	[SerializeField] private GameObject _tShapeObject;
	[SerializeField] private GameObject _goCitizenStarEffect;
	[SerializeField] private HitEffectEventData _onHitPimmEffect;

	[Header("Visual stuffs")]
	[SerializeField] private LineRenderer _lineRenderer;
	[SerializeField] private TrailRenderer _trailRenderer;
	[SerializeField] private TrailRenderer _bombTrailRenderer;
	[SerializeField] private Renderer[] _citizenRenderers;
	[SerializeField] private SmokeTrail _smokeTrailEffect;
	[SerializeField] private eBossProjectileType _objectType = eBossProjectileType.BOMB;
    /// <summary>
    /// Stays null unless a bomb found a sound path. Deactivate stops and releases the instance only
    /// when it has a value.
    /// </summary>
    private EventInstance? _flyingInstance = null;

    private GameObject _currentObject;

    public Transform MoveRoot { get { return _moveRoot; } }
	public Transform HeightRoot { get { return _heightRoot; } }
	public GameObject CurrentObject { get { return _currentObject; } }
	public LineRenderer LineRenderer { get { return _lineRenderer; } }
	public TrailRenderer TrailRenderer { get { return _trailRenderer; } }
	public eBossProjectileType ObjectType { get { return _objectType; } }

	public GameObject GoCitizenStarEffect { get { return _goCitizenStarEffect; } }

	public void Initial( ColorTwoValueAtttribute citizenColorPreset = null )
	{
		if ( citizenColorPreset == null ) return;

		_citizenRenderers.ForEach( ( r ) =>
		{
			r.materials.ForEach( ( m ) =>
			{
				RandomCitizenColorsDescription.Get().SetCitizenMaterial( m, citizenColorPreset );
			} );
		} );
	}

	private void OnDestroy()
	{
		Deactivate();
	}

	public void Deactivate()
	{
		if ( _trailRenderer != null )
		{
			_trailRenderer.Clear();
		}

		if ( _bombTrailRenderer != null )
		{
			_bombTrailRenderer.Clear();
		}
		

		if ( _smokeTrailEffect != null )
		{
			_smokeTrailEffect.ClearSystem( true );
		}

        if (_flyingInstance != null)
        {
            _flyingInstance.Value.stop(STOP_MODE.ALLOWFADEOUT);
            _flyingInstance.Value.release();
        }
    }

	public void SetObject( eBossProjectileType type )
	{
		_objectType = type;
		switch ( type )
		{
			case eBossProjectileType.BOMB:
				OnlyActiveObject( _regularBomb );

				// The trail is enabled and cleared through a zero-delay call rather than inline,
				// so the clear happens at that later point.
				this.SetDelayCall( 0, () =>
				{
					_bombTrailRenderer.enabled = true;
					_bombTrailRenderer.Clear();
				} );

                string atEvent = FMODAudioManager.GetDefaultDesc().SecondBossFightParams.BombFlyingLoopEvent;
                string flyingPath = FMODAudioManager.GetDefaultDesc().GetEvent(atEvent);
                // Without a resolved path no instance is created, and Deactivate has no sound to
                // stop.
                if (flyingPath != null)
                {
                    _flyingInstance = FMODUnity.RuntimeManager.CreateInstance(flyingPath);
                    _flyingInstance.Value.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
                    _flyingInstance.Value.start();
                }
                break;

			case eBossProjectileType.L_SHAPE_OBJECT:
				OnlyActiveObject( _lShapeObject );
				break;

			case eBossProjectileType.T_SHAPE_OBJECT:
				OnlyActiveObject( _tShapeObject );
				break;
			// CITIZEN shows the same child as the T shape.
			case eBossProjectileType.CITIZEN:
				OnlyActiveObject( _tShapeObject );
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Hides all three shape children and then shows the requested one, which CurrentObject then
	/// returns.
	/// </summary>
	private void OnlyActiveObject( GameObject go )
	{
		_regularBomb.gameObject.SetActive( false );
		_lShapeObject.gameObject.SetActive( false );
		_tShapeObject.gameObject.SetActive( false );

		go.SetActive( true );
		_currentObject = go;
	}

	public void OnBodyTriggerEnter( Collider other )
	{
		if ( !other.CompareTag( "Player" ) ) return;

		// A bomb that touches an invincible player returns before the spawner is told. Any other
		// type always reports contact, and only bombs play the hit effect, when one is assigned.
		if ( _objectType == eBossProjectileType.BOMB )
		{
			if ( PlayerCtrlPhase4.Instance.IsInvincible ) return;

			if ( _onHitPimmEffect != null )
			{
				RigDictionary r = PlayerCtrlPhase4.Instance.AM.GetComponent<RigDictionary>();
				HamsterdamEffects.Get().EnableOnceParticle( _onHitPimmEffect, r );
			}
		}

		RunnerBossProjectileSpawner.Get().CollidePlayer( this );
	}
}

/*
 * Builds an in-game audio test panel: a MonoBehaviour singleton owns serializable sub-controllers.
 * They slide the panel in and out, swap scene props with their ambiance, drive three enemies,
 * tweak time scale and FMOD volumes, and log the animation clips a player or enemy enters. Awake
 * publishes the instance and Start initializes each sub-controller. A delayed callback binds the
 * enemy controls once the spawned enemies can be found by name. Sub-controllers read shared data
 * back through Get(), so Awake must have run before any of their Initial calls, and OnDestroy
 * detaches their listeners and clears the instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ellerel.UI.CustomStructure;

public class UIAudioTestManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; Get() returns null before Awake or after destruction.
	/// </summary>
	private static UIAudioTestManager ms_Instance;

	#region Fields which assign from the prefab
	[Header("== Toggle for show and hide this panel ==")]
	[SerializeField]
	private UIAudioTestManager_Toggle _toggle;

	[Header("== Scene control ==")]
	[SerializeField]
	private UIAudioTestManager_SceneControl _sceneControl;

	[Header("== Enemy controls ==")]
	[SerializeField]
	private UIAudioTestManager_EnemyBehaviour _smlEnemyControl;

	[SerializeField]
	private UIAudioTestManager_EnemyBehaviour _medEnemyControl;

	[SerializeField]
	private UIAudioTestManager_EnemyBehaviour _lrgEnemyControl;

	/// <summary>
	/// Named enemy actions: their names fill each enemy's behaviour dropdown, and the chosen entry
	/// is invoked with that enemy.
	/// </summary>
	[SerializeField]
	private CustomEnemyCtrlEventStringPair[] _enemyActionDefines;

	[Header("== Misc control ==")]
	[SerializeField]
	private UIAudioTestManager_MiscControl _miscControl;

	/// <summary>
	/// Named parameterless actions shown in the misc dropdown; the dropdown index selects the entry
	/// to invoke.
	/// </summary>
	[SerializeField]
	private CustomUnityEventStringPair[] _miscActionDefines;

	[Header("== Pim Animation ScrollView ==")]
	[SerializeField]
	private UIAudioTestManager_AnimationScrollView _pimAnimationScrollView;

	[Header("== Enemy Animation ScrollView==")]
	[SerializeField]
	private UIAudioTestManager_AnimationScrollView _enemyAnimationScrollView;

	#endregion Fields which assign from the prefab

	/// <summary>
	/// UI 本體(注意不是prefab)的RecectTransform
	/// </summary>
	private RectTransform _rtRoot;

	/// <summary>
	/// Looked up on the same GameObject in Initial; stays null if that component is absent.
	/// </summary>
	private UIAudioTestEnemyActions _enemyActions;

	/// <summary>
	/// Resources paths that each scroll view's Initial loads to map animator states to motions.
	/// </summary>
	private static readonly string PIM_DESC_PATH = "Descriptions/PimmAnimatorStateDescription";
	private static readonly string ENEMY_DESC_PATH = "Descriptions/EnemyAnimatorStateDescription";

	#region MonoBehaviour func
	void Awake()
	{
		ms_Instance = this;
	}

	void Start()
	{
		Initial();
	}
	#endregion

	#region Public fundamental func
	/// <summary>
	/// 初始化
	/// </summary>
	private void Initial()
	{
		// Must be assigned before _toggle.Initial, which positions the panel through RtRoot; the
		// cast yields null if this object has a plain Transform.
		_rtRoot = transform as RectTransform;
		_enemyActions = GetComponent<UIAudioTestEnemyActions>();

		// Order matters where a sub-controller reads back through Get(): Toggle uses RtRoot and
		// MiscControl uses MiscActionDefines.
		_toggle.Initial();
		_miscControl.Initial();
		_sceneControl.Initial();
		_pimAnimationScrollView.Initial(PIM_DESC_PATH);
		_enemyAnimationScrollView.Initial(ENEMY_DESC_PATH);

		//Initial with delay
		HamsterdamExtensions.SetDelayCall(this, 0.5f, () =>
		{

			// The enemies are instantiated clones, so they are looked up by their clone names only
			// after the delay; if one is absent, Find returns null, GetComponent throws, and the
			// controls after it stay unbound.
			EnemyCtrlPhase4 enemySml = GameObject.Find("EnemySml_ph4(Clone)").GetComponent<EnemyCtrlPhase4>();
			_smlEnemyControl.Initial(enemySml);

			EnemyCtrlPhase4 enemyMed = GameObject.Find("EnemyMed_ph4(Clone)").GetComponent<EnemyCtrlPhase4>();
			_medEnemyControl.Initial(enemyMed);

			EnemyCtrlPhase4 enemyLrg = GameObject.Find("EnemyLrg_ph4(Clone)").GetComponent<EnemyCtrlPhase4>();
			_lrgEnemyControl.Initial(enemyLrg);
			
			// The player's animator is bound here; the enemy scroll view gets its target later,
			// when a behaviour is picked in an enemy control.
			_pimAnimationScrollView.SetTarget(PlayerCtrlPhase4.Instance.AM);
		});
	}

	/// <summary>
	/// 當場景轉換時可能會發生一些錯誤, 所以套用OnDestroy把一些functionality拆除
	/// </summary>
	void OnDestroy()
	{
		// Each sub-controller removes handlers its Initial added, so callbacks stop reaching
		// objects torn down by a scene change.
		_toggle.Destroy();
		_miscControl.Destroy();
		_sceneControl.Destroy();
		_pimAnimationScrollView.Destroy();
		_enemyAnimationScrollView.Destroy();

		_smlEnemyControl.Destroy();
		_medEnemyControl.Destroy();
		_lrgEnemyControl.Destroy();

		// Clears the singleton so Get() does not hand out a destroyed instance.
		ms_Instance = null;
	}

	/// <summary>
	/// Called from an enemy behaviour dropdown, so the enemy scroll view follows whichever enemy
	/// was last commanded; SetTarget ignores a repeat of the current animator.
	/// </summary>
	public void SetEnemyTargetOnScrollView(EnemyCtrlPhase4 ctrl)
	{
		_enemyAnimationScrollView.SetTarget(ctrl.AM);
	}
	private void Debug_DefaultInitial_UIAudioTestManager_SceneControl()
	{
		_sceneControl.Debug_DefaultInitial();
	}
	#endregion Public fundamental func

	#region Public property func
	/// <summary>
	/// Reports the toggle's committed state, which flips only when a slide completes, so it still
	/// reads false while the panel is opening.
	/// </summary>
	public bool IsVisible()
	{
		return _toggle.Visible;
	}

	public RectTransform RtRoot
	{
		get
		{
			return _rtRoot;
		}
	}

	public UIAudioTestEnemyActions EnemyActions
	{
		get
		{
			return _enemyActions;
		}
	}

	public CustomUnityEventStringPair[] MiscActionDefines
	{
		get
		{
			return _miscActionDefines;
		}
	}

	public CustomEnemyCtrlEventStringPair[] EnemyActionDefines
	{
		get
		{
			return _enemyActionDefines;
		}
	}
	#endregion Public property func

	#region Static
	/// <summary>
	/// Returns the instance set in Awake; sub-controllers call it during Initial and from their
	/// event handlers.
	/// </summary>
	public static UIAudioTestManager Get()
	{
		return ms_Instance;
	}
	#endregion Static
}

namespace Ellerel.UI.CustomStructure
{
	/// <summary>
	/// Slides the panel between a hidden and an open anchored position with DOTween. The main
	/// camera moves between two local poses over the same 0.5-duration tween, and the button sprite
	/// swaps once the slide ends.
	/// </summary>
	[System.Serializable]
	public class UIAudioTestManager_Toggle
	{
		#region Fields which assign from the prefab
		[SerializeField]
		private Button _button;

		[SerializeField]
		private Sprite _openSourceSprite;

		[SerializeField]
		private Sprite _hideSourceSprite;

		/// <summary>
		/// Anchored positions of the panel root for each state; Initial starts the panel at
		/// _hidePosition.
		/// </summary>
		[SerializeField]
		private Vector2 _hidePosition = new Vector2(200, 76.43f);

		[SerializeField]
		private Vector2 _openPosition = new Vector2(-297, 76.43f);

		/// <summary>
		/// Local camera poses the main camera is lerped toward when the panel hides or opens.
		/// </summary>
		[SerializeField]
		private Vector3 _hideCameraPosition = Vector3.zero;

		[SerializeField]
		private Vector3 _openCameraPosition = new Vector3(19.4f, -1.7f, -8f);

		[SerializeField]
		private Quaternion _hideCameraRotation = Quaternion.identity;

		[SerializeField]
		private Quaternion _openCameraRotation = Quaternion.identity;

		#endregion Fields which assign from the prefab

		/// <summary>
		/// Starts as a dummy tween from Initial, so IsPlaying can be called before the first real
		/// slide; Destroy kills whichever tween is current.
		/// </summary>
		private Tweener _tweener;
		/// <summary>
		/// Committed state; changes only in OnComplete, not when a slide starts.
		/// </summary>
		private bool _visible;

		public void Initial()
		{
			_tweener = HamsterdamExtensions.CreateDummyTween();
			// The open sprite matches the starting hidden state; OnComplete swaps it afterwards.
			_button.image.sprite = _openSourceSprite;
			_button.onClick.AddListener(() =>
			{
				ToggleVisible();
			});

			//init position
			UIAudioTestManager.Get().RtRoot.anchoredPosition = _hidePosition;
		}

		public void Destroy()
		{
			_tweener.Kill();
			_button.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Clicks during a running slide are dropped, so one slide finishes before the next begins
		/// and _visible is not flipped twice in one move.
		/// </summary>
		private void ToggleVisible()
		{
			//如果正在 Tween中, 則忽略
			if (_tweener.IsPlaying())
				return;
			
			//Camera initial info.
			Vector3 startCameraLocPos = Camera.main.transform.localPosition;
			// The camera pose is captured at click time, so the lerp starts from wherever the
			// camera is now rather than from the other state's stored pose.
			Quaternion startCameraLocRot = Camera.main.transform.localRotation;

			//Camera calc result
			Vector3 endCameraLocPos = !_visible ? _openCameraPosition : _hideCameraPosition;
			// Targets are chosen from the state before the flip: with _visible false, the camera
			// heads to the open pose and the panel to _openPosition.
			Quaternion endCameraRot = !_visible ? _openCameraRotation : _hideCameraRotation;

			//Widget calc result
			Vector2 targetPos = !_visible ? _openPosition : _hidePosition;

			RectTransform rt = UIAudioTestManager.Get().RtRoot;
			// Only the panel position is tweened directly. The camera follows in OnUpdate by the
			// tween's elapsed fraction: at 0.25 into the 0.5 duration the fraction is 0.5, so the
			// camera sits halfway.
			_tweener = DOTween.To(() => rt.anchoredPosition
				, (value) => rt.anchoredPosition = value
				, targetPos, 0.5f)
				.OnUpdate(() =>
				{
					//camera location lerp
					Vector3 camLocalPosition = Vector3.Lerp(startCameraLocPos, endCameraLocPos, _tweener.ElapsedPercentage());
					Camera.main.transform.localPosition = camLocalPosition;
					
					Quaternion camLocalRotation = Quaternion.Lerp(startCameraLocRot, endCameraRot, _tweener.ElapsedPercentage());
					Camera.main.transform.localRotation = camLocalRotation;
				})
				.OnComplete(() =>
				{
					// Flipped only here, so IsVisible keeps the old state until the slide ends.
					_visible = !_visible;
					_button.image.sprite = _visible ? _hideSourceSprite : _openSourceSprite;

					//關掉測試用camera control
					CustomCamera.CameraCtrl.Get().enabled = _visible ? false : true;
				});
		}

		/// <summary>
		/// 目前選單顯示狀態
		/// </summary>
		public bool Visible
		{
			get
			{
				return _visible;
			}
		}
	}

	/// <summary>
	/// Lists the serialized scene prefabs in a dropdown. Picking one replaces the current scene
	/// object and restarts looping audio with that scene's ambiance event, looked up by the same
	/// name the dropdown shows.
	/// </summary>
	[System.Serializable]
	public class UIAudioTestManager_SceneControl
	{
		[SerializeField]
		private UIDropdownCtrl _sceneNameDropdownCtrl;

		[SerializeField]
		private UIDropdownCtrl _sceneLevelDropdownCtrl;

		[SerializeField]
		private GameObjectStringPair[] _sceneDefines;

		[InspectorButton("Debug_DefaultInitial_UIAudioTestManager_SceneControl", ButtonWidth = 150)]
		public bool _defaultInitial;

		private FMODAudioDescription _usingDesc;

		public void Initial()
		{
			_usingDesc = FMODAudioManager.GetDefaultDesc();

			// The level dropdown gets one fixed option and no click handler.
			_sceneLevelDropdownCtrl.SetOptions(new List<string>() { "level 1" });

			// Dropdown item i corresponds to _sceneDefines[i], which the click handler relies on.
			IList<string> names = _sceneDefines.Select(x => x.Name).ToList();
			_sceneNameDropdownCtrl.SetOptions(names);

			_sceneNameDropdownCtrl.OnItemClickEvent += (int itemIndex) =>
			{
				GameObjectStringPair pair = _sceneDefines[itemIndex];
				ReplaceSceneObject(pair.Content);
				// Stopping all loops first keeps ambiances from stacking when scenes are switched
				// repeatedly.
				FMODAudioManager.Get().StopAllLoopSound();
				FMODAudioManager.Get().PlayLoopSound(_usingDesc.GetSceneAmbianceEvent(pair.Name));
			};
		}

		public void Destroy()
		{
			// Assigning null drops every handler on this delegate, not only the one added in
			// Initial.
			_sceneNameDropdownCtrl.OnItemClickEvent = null;
		}

		private void ReplaceSceneObject(GameObject goScene)
		{
			// Clears the existing scene objects before the new instance is parented under the same
			// root.
			SceneObjectManager.Get().CleanSceneObject();

			GameObject instance = MonoBehaviour.Instantiate(goScene);
			instance.transform.SetParent(SceneObjectManager.Get().SceneObjectRoot);
			// Set after SetParent so the instance's world position ends at the origin whatever the
			// root's transform.
			instance.transform.position = Vector3.zero;
		}

		internal void Debug_DefaultInitial()
		{
		}
	}

	/// <summary>
	/// Binds three dropdowns to one enemy: costume, armed state, and a behaviour picked from the
	/// manager's enemy action list. Choosing a behaviour also makes that enemy the current target
	/// and the subject of the enemy animation scroll view.
	/// </summary>
	[System.Serializable]
	public class UIAudioTestManager_EnemyBehaviour
	{
		[SerializeField]
		private UIDropdownCtrl _costumeDropdownCtrl;

		[SerializeField]
		private UIDropdownCtrl _isEquipmentDropdownCtrl;

		[SerializeField]
		private UIDropdownCtrl _behaviourDropdownCtrl;

		private EnemyCtrlPhase4 _enemyCtrl;

		public void Initial(EnemyCtrlPhase4 ctrl)
		{
			_enemyCtrl = ctrl;

			//Costume type.
			CostumeStructurePair[] targetDefines = ctrl.GetCostumeCtrl().Defines;
			// Dropdown indices map into this list built from the costume controller's defines; the
			// SwitchCostume(constumeTypes[0]) call below needs at least one define.
			IList<eCostumeType> constumeTypes = targetDefines.Select(x => x.CostumeType).ToList();
			IList<string> names = constumeTypes.Select(x => x.ToString()).ToList();
			_costumeDropdownCtrl.SetOptions(names);
			_costumeDropdownCtrl.OnItemClickEvent += (int itemIndex) =>
			{
				SwitchCostume(constumeTypes[itemIndex]);
			};
			// Applies the first listed costume at once, so the enemy starts with that costume and
			// its matching EnemyID.
			SwitchCostume(constumeTypes[0]);

			//is equipment (armed or not)
			IList<string> isEquipments = new List<string>() { "Unarmed", "Armed" };
			_isEquipmentDropdownCtrl.SetOptions(isEquipments);
			_isEquipmentDropdownCtrl.OnItemClickEvent += (int itemIndex) =>
			{
				// Index 0 is "Unarmed"; any other index arms.
				if (itemIndex == 0)
				{
					UIAudioTestEnemyActions.DoUnarm(ctrl);
				}
				else
				{
					UIAudioTestEnemyActions.DoArm(ctrl);
				}
			};

			CustomEnemyCtrlEventStringPair[] actions = UIAudioTestManager.Get().EnemyActionDefines;
			IList<string> behaviours = actions.Select(x => x.Name).ToList();
			_behaviourDropdownCtrl.SetOptions(behaviours);
			_behaviourDropdownCtrl.OnItemClickEvent += (int itemIndex) =>
			{
				// Target and scroll view are updated before the action runs, so animation states
				// it triggers are logged for this enemy.
				PrototypePhase4Manager.Instance.SetCurrentTargetEnemy(_enemyCtrl);
				UIAudioTestManager.Get().SetEnemyTargetOnScrollView(_enemyCtrl);

				actions[itemIndex].Content.Invoke(_enemyCtrl);
			};
		}

		public void Destroy()
		{
			// Assigning null drops every subscriber on each dropdown, including any added
			// elsewhere.
			_costumeDropdownCtrl.OnItemClickEvent = null;
			_behaviourDropdownCtrl.OnItemClickEvent = null;
			_isEquipmentDropdownCtrl.OnItemClickEvent = null;
		}

		/// <summary>
		/// Sets the costume, then picks an EnemyID from size and costume: MARLO maps to Marlo, RED
		/// and RED_LIGHT share RedLight, and any other costume falls back to Canal. For example, a
		/// MEDIUM enemy in RED_LIGHT gets "TestAni_Med_RedLight"; enemy types other than the three
		/// sizes keep their ID.
		/// </summary>
		private void SwitchCostume(eCostumeType costumeType)
		{
			_enemyCtrl.SetCostume(costumeType);

			if (_enemyCtrl.EnemyType == eEnemyType.SMALL)
			{
				switch (costumeType)
				{
				case eCostumeType.MARLO:
					_enemyCtrl.EnemyID = "TestAni_Sml_Marlo";
					break;
				case eCostumeType.RED:
				case eCostumeType.RED_LIGHT:
					_enemyCtrl.EnemyID = "TestAni_Sml_RedLight";
					break;
				default:
					_enemyCtrl.EnemyID = "TestAni_Sml_Canal";
					break;
				}
			}
			else
			if (_enemyCtrl.EnemyType == eEnemyType.MEDIUM)
			{
				switch (costumeType)
				{
				case eCostumeType.MARLO:
					_enemyCtrl.EnemyID = "TestAni_Med_Marlo";
					break;
				case eCostumeType.RED:
				case eCostumeType.RED_LIGHT:
					_enemyCtrl.EnemyID = "TestAni_Med_RedLight";
					break;
				default:
					_enemyCtrl.EnemyID = "TestAni_Med_Canal";
					break;
				}
			}
			else
			if (_enemyCtrl.EnemyType == eEnemyType.LARGE)
			{
				switch (costumeType)
				{
				case eCostumeType.MARLO:
					_enemyCtrl.EnemyID = "TestAni_Lrg_Marlo";
					break;
				case eCostumeType.RED:
				case eCostumeType.RED_LIGHT:
					_enemyCtrl.EnemyID = "TestAni_Lrg_RedLight";
					break;
				default:
					_enemyCtrl.EnemyID = "TestAni_Lrg_Canal";
					break;
				}
			}
		}
	}

	/// <summary>
	/// Wires debug settings: a toggle that sets BaseIAWidget.DEBUG_AUTO_COMPLETE and a dropdown of
	/// named misc actions. A time-scale slider and text field mirror each other, and two sliders
	/// drive the FMOD SFX and music VCAs.
	/// </summary>
	[System.Serializable]
	public class UIAudioTestManager_MiscControl
	{
		[SerializeField]
		private Slider _sfxVCASlider;

		[SerializeField]
		private Slider _musicVCASlider;

		[SerializeField]
		private Slider _timeScaleSlider;

		[SerializeField]
		private InputField _timeScaleInputField;

		[SerializeField]
		private Toggle _debugTIAAutoSucessToggle;

		[SerializeField]
		private UIDropdownCtrl _actionDropdownCtrl;

		/// <summary>
		/// VCA handles are fetched once in Initial and reused on every slider change.
		/// </summary>
		private FMOD.Studio.VCA _sfxVCA;
		private FMOD.Studio.VCA _musicVCA;
		private FMODAudioDescription _usingDesc;

		public void Initial()
		{
			_usingDesc = FMODAudioManager.GetDefaultDesc();

			_debugTIAAutoSucessToggle.onValueChanged.AddListener((bool value) =>
			{
				BaseIAWidget.DEBUG_AUTO_COMPLETE = value;
			});

			CustomUnityEventStringPair[] actions = UIAudioTestManager.Get().MiscActionDefines;
			IList<string> options = actions.Select(x => x.Name).ToList();
			_actionDropdownCtrl.SetOptions(options);
			_actionDropdownCtrl.OnItemClickEvent += (int itemIndex) =>
			{
				actions[itemIndex].Content.Invoke();
			};

			//Time scale control
			_timeScaleSlider.onValueChanged.AddListener((float value) =>
			{
				// Slider values are clamped to 0..1 before reaching Timer, and the text field is
				// rewritten to match, which in turn runs the text handler.
				value = Mathf.Clamp01(value);
				Timer.SetBaseTimeScale(value);

				_timeScaleInputField.text = value.ToString();
			});

			// Decimal validation still admits partial entries such as "-" or ".", which fail
			// TryParse and are ignored until the text parses.
			_timeScaleInputField.characterValidation = InputField.CharacterValidation.Decimal;
			_timeScaleInputField.onValueChanged.AddListener((string text) =>
			{
				float inputValue;
				if (!float.TryParse(_timeScaleInputField.text, out inputValue))
					return;
				// Out-of-range entries are clamped before use: "2.5" sets scale 1 and moves the
				// slider to 1, and "-0.3" sets 0.
				inputValue = Mathf.Clamp01(inputValue);
				Timer.SetBaseTimeScale(inputValue);

				_timeScaleSlider.value = inputValue;
			});

			//SFX/music vca control
			_sfxVCA = FMODUnity.RuntimeManager.GetVCA("vca:/SFX");
			_musicVCA = FMODUnity.RuntimeManager.GetVCA("vca:/MUSIC");
			// Slider values are set before the listeners are added, so these initial values do not
			// call setVolume.
			_sfxVCASlider.value = _usingDesc.SfxVCAVolume;
			_musicVCASlider.value = _usingDesc.MusicVCAVolume;
			_sfxVCASlider.onValueChanged.AddListener((float volume) =>
			{
				_sfxVCA.setVolume(volume);
			});
			_musicVCASlider.onValueChanged.AddListener((float volume) =>
			{
				_musicVCA.setVolume(volume);
			});
		}

		public void Destroy()
		{
			// Removes every listener on each control, including any added elsewhere.
			_actionDropdownCtrl.OnItemClickEvent = null;
			_sfxVCASlider.onValueChanged.RemoveAllListeners();
			_musicVCASlider.onValueChanged.RemoveAllListeners();
			_timeScaleSlider.onValueChanged.RemoveAllListeners();
			_timeScaleInputField.onValueChanged.RemoveAllListeners();
			_debugTIAAutoSucessToggle.onValueChanged.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Logs animation clips entered by one animator into a scroll view. Each state entry reported
	/// by the animator's CharacterAnimationStateInfo is resolved to a motion and passed through any
	/// override controller. It is then enqueued as a button whose index matches the motion's
	/// position in _motions.
	/// </summary>
	[System.Serializable]
	public class UIAudioTestManager_AnimationScrollView
	{
		[SerializeField]
		private UIScrollViewCtrl _scrollViewCtrl;

		private AnimatorStateDescription _desc;
		/// <summary>
		/// Parallel to the scroll view's buttons: the button enqueued with index n refers to
		/// _motions[n].
		/// </summary>
		private IList<Motion> _motions;
		private Animator _animator;

		public void Initial(string descPath)
		{
			_motions = new List<Motion>();
			// GetAnimationClipMotion dereferences this, so the path must resolve to an
			// AnimatorStateDescription asset.
			_desc = Resources.Load<AnimatorStateDescription>(descPath);
			_scrollViewCtrl.OnLabelButtonClickEvent += LabelButtonClickHandler;
		}

		public void Destroy()
		{
			_scrollViewCtrl.OnLabelButtonClickEvent -= LabelButtonClickHandler;
		}

		public void SetTarget(Animator animator)
		{
			// Returning early on the same animator keeps StateChangeHandler from being subscribed
			// twice.
			if (animator == _animator)
				return;
			
			// The old animator is unsubscribed first, so only the newest target feeds the log.
			if (_animator != null)
			{
				UnRegisterStateChangeEvent(_animator);
			}

			_animator = animator;
			RegisterStateChangeEvent(_animator);
		}

		private void LabelButtonClickHandler(int buttonIndex)
		{
		}

		private void StateChangeHandler(Animator animator, int lastEnterStateId, uint customStateId)
		{
			Motion motion = GetAnimationClipMotion();
			if (animator.runtimeAnimatorController is AnimatorOverrideController)
			{
				// Replaces the base clip with its override when the controller remaps it.
				motion = GetOverrideAnimationClipMotion(motion, animator.runtimeAnimatorController as AnimatorOverrideController);
			}

			string displayName = GetMotionName(motion);

			// The motion is stored only when the scroll view accepts the button, which keeps the
			// list aligned with button indices.
			if (_scrollViewCtrl.EnqueueButton(_motions.Count, displayName))
			{
				_motions.Add(motion);
			}
		}

		private void UnRegisterStateChangeEvent(Animator animator)
		{
			// Animators without a CharacterAnimationStateInfo are skipped silently and never
			// logged.
			CharacterAnimationStateInfo stateInfo = animator.GetComponent<CharacterAnimationStateInfo>();
			if (stateInfo == null)
				return;

			stateInfo.EnterStateChangeEvent -= StateChangeHandler;
		}
		private void RegisterStateChangeEvent(Animator animator)
		{
			CharacterAnimationStateInfo stateInfo = animator.GetComponent<CharacterAnimationStateInfo>();
			if (stateInfo == null)
				return;
			
			stateInfo.EnterStateChangeEvent += StateChangeHandler;
		}

		private Motion GetOverrideAnimationClipMotion(Motion motion, AnimatorOverrideController overrideController)
		{
			// Matches by instance ID of the original clip; with no match the input motion comes
			// back unchanged.
			AnimationClipPair[] pairs = overrideController.clips;
			foreach (AnimationClipPair pair in pairs)
			{
				if (pair.originalClip.GetInstanceID() == motion.GetInstanceID())
				{
					return pair.overrideClip;
				}
			}

			return motion;
		}

		/// <summary>
		/// Uses layer 0, reading the destination state during a transition and the current state
		/// otherwise. It asks the description asset for a motion by full path hash and falls back
		/// to the animator's clip info only when that yields null.
		/// </summary>
		private Motion GetAnimationClipMotion()
		{
			AnimatorStateInfo info;
			if (!_animator.IsInTransition(0))
			{
				info = _animator.GetCurrentAnimatorStateInfo(0);
			}
			else
			{
				info = _animator.GetNextAnimatorStateInfo(0);
			}

			//先根據 Description先過濾一次
			Motion rMotion = _desc.GetMotion(info.fullPathHash, _animator);
			if (rMotion != null)
				return rMotion;

			//如果沒有的話, 再到 Animator抓取一次
			if (!_animator.IsInTransition(0))
			{
				// Indexes the clip info at 0, so this path needs at least one clip playing on
				// layer 0.
				return _animator.GetCurrentAnimatorClipInfo(0)[0].clip;
			}
			return _animator.GetNextAnimatorClipInfo(0)[0].clip;
		}

		private string GetMotionName(Motion motion)
		{
			return string.Empty;
		}

		private string GetMotionPath(string[] guids, string motionName)
		{
			return string.Empty;
		}
	}
}

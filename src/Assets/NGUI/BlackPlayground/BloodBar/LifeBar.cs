/*
 * Keeps an NGUI health slider over a target. StartSet binds it to the target's "bloodPoint" child,
 * and Update follows that point on screen. Update returns the bar to the "Blood" pool once the
 * slider is empty or the target is gone.
 */
using UnityEngine;

public class LifeBar : MonoBehaviour
{
	private UISlider _bloodSlider;
	private float _currentValue;
	private Camera _uiCamera;
	private Vector3 _targetPos;
	private Transform myTransform;
	public GameObject Target;
	[SerializeField]
	private float _increaseRate = 0.0000002f;
	private Transform bloodPosTran;
            
	/// <summary>
	/// Call this once Target is set and before Update runs, because Update reads the slider and
	/// anchor cached here.
	/// </summary>
	public void StartSet()
	{
		bloodPosTran = Target.transform.FindChild("bloodPoint").gameObject.transform;
		myTransform = transform;
		_bloodSlider = GetComponent<UISlider>();
		_uiCamera = Game.Instance.NguiCamera;
		GameObject go = GameObject.FindGameObjectWithTag("LifeBarFather");
		myTransform.parent = go.transform;
		myTransform.localScale = Vector3.one;
		_bloodSlider.value = 1;
	}
            
	public void ChangeValue(float currentBlood)
	{
		_bloodSlider.value = currentBlood;
	}
	void Update()
	{
		if (_bloodSlider.value <= 0 || Target == null) {
			PathologicalGames.PoolManager.Pools["Blood"].Despawn(transform);
		}

		if (bloodPosTran != null)
			UpdatePos(bloodPosTran.position);
	}


	public void UpdatePos(Vector3 enemyPos)
	{
		// Goes from world to screen through the main camera, then back into the UI camera's world,
		// with z forced to 0.
		_targetPos = _uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(enemyPos));
		myTransform.position = new Vector3(_targetPos.x, _targetPos.y, 0);
	}
}

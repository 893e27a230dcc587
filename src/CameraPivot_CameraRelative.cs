using UnityEngine;

/// <summary>
/// Pivot of the main camera. While following, it slides along z (screen horizontal) after the player,
/// never farther than maxOffsetZ from where it started; otherwise it stays put.
/// </summary>
public class CameraPivot_CameraRelative : MonoBehaviour
{
	public float followSpeed = 3f;
	public float maxOffsetZ = 4f;

	private Transform tr;
	private Transform target;
	private bool followTarget;
	private float initialZ;

	void Awake()
	{
		tr = transform;
		initialZ = tr.position.z;
	}

	void Start()
	{
		target = RootGameManager.instance.thePlayer.transform;
	}

	public void ActivateFollowTarget()
	{
		followTarget = true;
	}

	public void DeActivateFollowTarget()
	{
		followTarget = false;
	}

	public float GetCameraZAxis()
	{
		return tr.position.z;
	}

	void LateUpdate()
	{
		if(followTarget && !RootGameManager.instance.gameinPause)
		{
			Vector3 pos = tr.position;
			float targetZ = Mathf.Clamp(target.position.z, initialZ - maxOffsetZ, initialZ + maxOffsetZ);
			pos.z = Mathf.Lerp(pos.z, targetZ, followSpeed * Time.deltaTime);
			tr.position = pos;
		}
	}
}

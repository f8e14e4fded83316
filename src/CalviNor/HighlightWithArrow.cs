using UnityEngine;

namespace CalviNor
{
	/// <summary>
	/// While enabled, shows an arrow that follows the target object, offset from it.
	/// </summary>
	public class HighlightWithArrow : MonoBehaviour
	{
		[SerializeField] protected Transform arrow;
		[SerializeField] protected Vector3 offset;

		public GameObject TargetGameObject { get; set; }

		void OnEnable()
		{
			arrow.gameObject.SetActive(true);
		}

		void OnDisable()
		{
			arrow.gameObject.SetActive(false);
		}

		void LateUpdate()
		{
			if (TargetGameObject)
			{
				arrow.position = TargetGameObject.transform.position + offset;
			}
		}
	}
}

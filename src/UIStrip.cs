/*
 * Base for list strips that redraw on language changes, subscribing in Awake and unsubscribing in
 * OnDestroy. RequestUpdate redraws at once when the strip is active; otherwise it sets _updated so
 * the next OnEnable redraws. Disabling clears the flag.
 */
using UnityEngine;

public abstract class UIStrip : MonoBehaviour
{
	public abstract void SetParams(object data);
	protected abstract void Evaluate();
	protected abstract void UpdateVisuals();
	protected bool _updated = true;

	protected virtual void Awake()
	{
		_updated = true;
		Language.LanguageChangeEvent += RequestUpdate;
	}

	protected virtual void OnEnable()
	{
		if (_updated)
			UpdateVisuals();
	}

	protected virtual void OnDisable()
	{
		_updated = false;
	}

	protected virtual void OnDestroy()
	{
		Language.LanguageChangeEvent -= RequestUpdate;
	}

	public virtual void RequestUpdate()
	{
		if (gameObject.activeInHierarchy)
		{
			UpdateVisuals();
		}
		else
		{
			_updated = true;
		}
	}
}

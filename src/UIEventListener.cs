/*
 * Forwards pointer down, up and drag events from an EventTrigger to assignable callbacks, passing
 * the event data and the host object. Get returns the existing component or adds one, so each
 * object has one listener.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine;

public class UIEventListener : EventTrigger{
	/// <summary>
	/// 点击事件
	/// </summary>
	public UnityAction<PointerEventData, GameObject> onPointerDown;

	/// <summary>
	/// 抬起事件
	/// </summary>
	public UnityAction<PointerEventData, GameObject> onPointerUp;

	/// <summary>
	/// 滑动
	/// </summary>
	public UnityAction<PointerEventData, GameObject> onDrag;
	/// <summary>
	/// 事件内容
	/// </summary>
	public override void OnPointerDown(PointerEventData eventData)
	{
		// Calling the base first keeps any EventTrigger entries set on the object firing alongside
		// the callback.
		base.OnPointerDown(eventData);

		if (onPointerDown != null)
		{
			onPointerDown.Invoke(eventData, this.gameObject);
		}
	}
	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);

		if (onPointerUp != null)
		{
			onPointerUp.Invoke(eventData, this.gameObject);
		}
	}

    /// <summary>
    /// 滑动
    /// </summary>
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);

        if (onDrag != null)
        {
            onDrag.Invoke(eventData, this.gameObject);
        }
    }
    /// <summary>
    /// 外部调用获取事件脚本
    /// </summary>
    public static UIEventListener Get(GameObject game)
    {
        // The component is reused, so a caller that assigns a handler with = replaces the one an
        // earlier caller set.
        UIEventListener _game = game.GetComponent<UIEventListener>();
        if (_game == null)
        {
            _game = game.AddComponent<UIEventListener>();
        }
        return _game;
    }
}

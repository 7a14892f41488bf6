using System;

/// <summary>
/// Marked serializable so that serializers can write and read its public fields.
/// </summary>
[Serializable]
public class CategoryData
{
	public string name;

	public string icon;

	public string lockedIcon;

	public bool unLock;

	public int order;
}

/// <summary>
/// Holds one labelled entry as public fields: seven strings that start empty, two bytes and an int
/// that start at zero. The get and set pairs for Label, Description, Source, Target and Owner only
/// read or write the field, so either form may be used. The three-argument constructor sets Key,
/// Label and Description and leaves the rest at their defaults.
/// </summary>
public sealed class LabelInfo
{
	public string Key = string.Empty;
	public string Label = string.Empty;
	public string Description = string.Empty;
	public string Tag = string.Empty;
	public byte Level = 0;
	public byte Flags = 0;
	public string Source = string.Empty;
	public string Target = string.Empty;
	public string Owner = string.Empty;
	public int Priority = 0;
	public LabelInfo()
	{
	}

	public LabelInfo(string key, string label, string description)
	{
		Key = key;
		Label = label;
		Description = description;
	}

	public string GetLabel()
	{
		return Label;
	}

	public void SetLabel(string value)
	{
		Label = value;
	}

	public string GetDescription()
	{
		return Description;
	}

	public void SetDescription(string value)
	{
		Description = value;
	}

	public string GetSource()
	{
		return Source;
	}

	public void SetSource(string value)
	{
		Source = value;
	}

	public string GetTarget()
	{
		return Target;
	}

	public void SetTarget(string value)
	{
		Target = value;
	}

	public string GetOwner()
	{
		return Owner;
	}

	public void SetOwner(string value)
	{
		Owner = value;
	}
}

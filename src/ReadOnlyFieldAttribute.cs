using System;

// Marks a field the inspector shows but does not let edit (SelectLevel's state)
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyFieldAttribute : Attribute
{
	public bool showInInspector;

	public ReadOnlyFieldAttribute(bool _showInInspector)
	{
		showInInspector = _showInInspector;
	}
}

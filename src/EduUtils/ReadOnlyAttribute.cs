using UnityEngine;

// Marks a field as shown but not editable in the inspector; no behaviour at run time.
public class ReadOnlyAttribute : PropertyAttribute
{
}

// Stands in for the jCloud plugin's record of one changed key and its new value.
public class JCloudKeyValueChange
{
	public string Key { get; set; }
	public object NewValue { get; set; }
}

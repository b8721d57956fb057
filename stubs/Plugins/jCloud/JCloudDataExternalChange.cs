// Stands in for the jCloud plugin's notice of key-value changes made on another device.
public class JCloudDataExternalChange
{
	public JCloudDataChangeReason Reason { get; set; }
	public JCloudKeyValueChange[] ChangedKeyValues { get; set; }
}

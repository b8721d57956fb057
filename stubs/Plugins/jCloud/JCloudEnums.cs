// Stands in for the jCloud plugin's enums: why the key-value store changed, and document errors.
public enum JCloudDataChangeReason
{
	JCloudDataQuotaViolationChange
}

public enum JCloudDocumentError
{
}

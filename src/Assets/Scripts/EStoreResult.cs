// Result of a StoreManager purchase or restore.
public enum EStoreResult
{
	Success,
	AlreadyPurchased,
	Failed
}

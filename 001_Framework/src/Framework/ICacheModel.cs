namespace Framework {
	/// <summary>
	/// 缓存模型标记, CacheFactory.GetKeys 按它查找模型及其 Description 键
	/// </summary>
	public interface ICacheModel
	{
	}
}

/*
 * Builds PlayerPrefs keys from the type's short name, so namespaces are ignored: type Enemy with
 * index 3 gives AS#Enemy@3, and its count key is AS#Enemy@count.
 */
namespace ActiveStore
{
	public static class ASStoreUtils
	{
		public static string GetStoreIdKey<T>(int i) where T:IASSerialize
		{
			return "AS#" + typeof(T).Name + "@" + i;
		}

		public static string GetStoreCountKey<T>() where T:IASSerialize
		{
			return "AS#" +typeof(T).Name + "@count";
		}

		public static string GetStoreNamesKey()
		{
			return "AS#StoreNames";
		}
	}
}

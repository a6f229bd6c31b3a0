/*
 * Holds one bundle to load (name, URL, version and size in bytes), all set only through the
 * constructor.
 */
using UnityEngine;


	public class BundleLoadInfo
	{
		public string Url { get; private set; }
		public int Version { get; private set; }
		public long BytesSize { get; private set; }
		public string Name { get; private set; }

		public BundleLoadInfo(string name, string url, int version, long bytesSize)
		{
			Name = name;
			Url = url;
			Version = version;
			BytesSize = bytesSize;
		}
	}

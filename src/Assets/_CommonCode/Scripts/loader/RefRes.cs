/*
 * Wraps a Resources path so assets load on demand: loaded loads synchronously, asyncLoad queues
 * callbacks behind one shared async request, and asyncLoadReq gives the caller a new request.
 * Async loads run as coroutines on a hidden RefResLoader object created on first use and kept
 * across scene loads.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using UnityEngine;

namespace CommonCode
{
	public class RefResLoader : MonoBehaviour
	{
		private static RefResLoader _loader;
		private static RefResLoader Loader
		{
			get
			{
				if (_loader == null)
				{
					GameObject obj = new GameObject("RefResLoader");
					_loader = obj.AddComponent<RefResLoader>();
					DontDestroyOnLoad(obj);
				}
				return _loader;
			}
		}
		public static void load(IEnumerator co)
		{
			Loader.StartCoroutine(co);
		}
	}

	[Serializable]
	public class RefRes<T> : IRefRes where T : UnityEngine.Object
	{
		[SerializeField]
		string _assetPath = string.Empty;
		[SerializeField]
		T _res;
		ResourceRequest _coLoading;

		public RefRes()
		{
		}

		public RefRes(string path)
		{
			_assetPath = path;
		}

		public T loaded
		{
			get
			{
				// Returns null for an empty path; otherwise Resources.Load is called on every
				// access.
				if (_assetPath.Length == 0)
					return null;
				return Resources.Load<T>(_assetPath);
			}
		}
		event Action<T> _onAsyncLoaded;
		public Action<T> asyncLoad
		{
			set
			{
				// Callbacks added while a load is running join that load and all receive the asset
				// once, after which the list is cleared.
				if (_assetPath.Length == 0)
					return;
				_onAsyncLoaded += value;
				if (_coLoading != null)
					return;
				RefResLoader.load(coLoading());
			}
		}
		public ResourceRequest asyncLoadReq
		{
			get
			{
				return Resources.LoadAsync<T>(_assetPath);
			}
		}
		IEnumerator coLoading()
		{
			_coLoading = Resources.LoadAsync<T>(_assetPath);
			yield return _coLoading;
			_onAsyncLoaded(_coLoading.asset as T);
			_onAsyncLoaded = null;
			_coLoading = null;
		}

		public void loadInEditor()
		{
		}

		public void unloadToPath()
		{
		}

		public string getPath()
		{
			return _assetPath;
		}
	}

	[Serializable]
	public class RefObject : RefRes<UnityEngine.Object>
	{
		public RefObject()
		{
		}
	}
	[Serializable]
	public class RefGameObject : RefRes<GameObject>
	{
	}
	[Serializable]
	public class RefAudioClip : RefRes<AudioClip>
	{
	}
}

using System;

namespace LD
{
	public class ReqBase
	{
        public delegate void ReqDelegate(string data);

		protected string url;
        protected Action<string> callback;
		protected int loading = INDICATOR_TYPE.INPUT_ANI_BACK;

		/// <summary>
		/// The URL is the message name: the class holding the nested Req (EFUserLogin for
		/// EFUserLogin.Req), or a top-level type name with a trailing "Req" removed; a name shorter
		/// than three characters makes Substring throw.
		/// </summary>
		public ReqBase()
		{
			url = GetType().DeclaringType != null ? GetType().DeclaringType.Name : GetType().Name;
			string last = url.Substring(url.Length - 3, 3);
			if(last == "Req")
				url = url.Substring(0, url.Length - 3);
		}

		public string GetURL()
		{
			return url;
		}
        public void SetCallBack(Action<string> CallBack)
        {
            callback = CallBack;
        }
        public Action<string> GetCallBack()
        {
            return callback;
        }
		/// <summary>
		/// loading is the INDICATOR_TYPE shown while the request waits for its reply;
		/// NONE_INDICATOR sends it without one.
		/// </summary>
		public void SetLoading(int Loading)
		{
			loading = Loading;
		}
		public int GetLoading()
		{
			return loading;
		}

	}
	public class WebSocketPacket
	{
        public delegate void ReqDelegate(string data);
		
		public string name;
		/// <summary>
		/// zip flags whether json is compressed.
		/// </summary>
		public int zip;
		public string json;
	}

}

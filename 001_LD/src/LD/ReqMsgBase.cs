namespace LD
{
	public class ReqMsgBase
	{
        public delegate void ReqDelegate(string data);

		protected string url;
        protected ReqDelegate callback;

		/// <summary>
		/// The URL is the type name with a trailing "Req" removed; a type name shorter than three
		/// characters makes Substring throw.
		/// </summary>
		public ReqMsgBase()
		{
			url = GetType().Name;
			string last = url.Substring(url.Length - 3, 3);
			if(last == "Req")
				url = url.Substring(0, url.Length - 3);
		}

		public string GetURL()
		{
			return url;
		}
        public void SetCallBack(ReqDelegate CallBack)
        {
            callback = CallBack;
        }
        public ReqDelegate GetCallBack()
        {
            return callback;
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

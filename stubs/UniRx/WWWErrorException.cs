// Stand-in for UniRx's WWWErrorException: a failed WWW's error text, HTTP status (when a response came) and headers.
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

namespace UniRx
{
    public class WWWErrorException : Exception
    {
        public string RawErrorMessage { get; private set; }

        public bool HasResponse { get; private set; }

        public HttpStatusCode StatusCode { get; private set; }

        public Dictionary<string, string> ResponseHeaders { get; private set; }

        public WWWErrorException(WWW www) : base(www.error)
        {
            RawErrorMessage = www.error;
            ResponseHeaders = www.responseHeaders;
            // Unity puts the status line under "STATUS": "HTTP/1.1 404 Not Found".
            string status;
            int code;
            if (ResponseHeaders.TryGetValue("STATUS", out status))
            {
                var parts = status.Split(' ');
                if (parts.Length > 1 && int.TryParse(parts[1], out code))
                {
                    HasResponse = true;
                    StatusCode = (HttpStatusCode)code;
                }
            }
        }
    }
}

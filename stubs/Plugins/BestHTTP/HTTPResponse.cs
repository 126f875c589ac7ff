// Stand-in for the BestHTTP plug-in (HTTP client): the response of a request, as System.Net.Http read it.
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private string dataAsText;
        private Texture2D texture;

        public HTTPResponse(int statusCode, string message, byte[] data)
        {
            StatusCode = statusCode;
            Message = message;
            Data = data;
        }

        public int StatusCode { get; private set; }

        /// <summary>The reason phrase of the status line, for example "Not Found".</summary>
        public string Message { get; private set; }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get
            {
                if (Data == null)
                {
                    return string.Empty;
                }
                if (dataAsText == null)
                {
                    dataAsText = Encoding.UTF8.GetString(Data, 0, Data.Length);
                }
                return dataAsText;
            }
        }

        /// <summary>The body decoded as an image into a new texture.</summary>
        public Texture2D DataAsTexture2D
        {
            get
            {
                if (Data == null)
                {
                    return null;
                }
                if (texture == null)
                {
                    texture = new Texture2D(0, 0);
                    texture.LoadImage(Data);
                }
                return texture;
            }
        }
    }
}

// Stands in for BestHTTP's HTTPResponse (BestHTTP Pro plug-in): status and body of a finished HTTPRequest.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        public int StatusCode { get; private set; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public byte[] Data { get; private set; }
        public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }
    }
}

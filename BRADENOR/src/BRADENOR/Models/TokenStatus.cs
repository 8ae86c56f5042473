/*
 * Numeric status and message read from a JSON reply.
 */
using Newtonsoft.Json;

namespace BRADENOR.Models
{
    public class TokenStatus
    {
        [JsonProperty("status")]
        public int Status { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}

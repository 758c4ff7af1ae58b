/*
 * Property bag of an integer status plus service URLs for sign-up, API-key tokens, integrations,
 * user API and upload.
 */
namespace Ixritra.Id.Client.API.DataContracts
{
    public class Endpoint
    {
        public int status { get; set; }
        public string signup_url { get; set; }
        public string generate_apikey_token_url { get; set; }
        public string integrations { get; set; }
        public string user_api_url { get; set; }
        public string upload_api_url_spec { get; set; }
    }
}

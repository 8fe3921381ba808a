/*
 * Keeps the login state, credentials, token and base URL in memory for the running app. Login data
 * changes only through SetUserLoginStatus; BaseUrl is set independently.
 */
namespace Selvovia.MeteoRadar.Mobile.Services
{
    public class SessionService
    {
        private bool _isLogged;
        private string _appUserName;
        private string _appUserPassword;
        private string _appUserCodiceInstallazione;

        private string _token;
        private string _baseUrl;

        public SessionService() { }

        /// <summary>
        /// Fields change only when the login flag flips. A second call with isLogged true while
        /// already logged in leaves the stored name, password, installation code and token
        /// untouched, even if new values are passed.
        /// </summary>
        public void SetUserLoginStatus(bool isLogged, string appUserName, string appUserPassword, string appUserCodiceInstallazione, string token)
        {
            if (this._isLogged != isLogged)
            {
                this._isLogged = isLogged;
                this._appUserName = appUserName;
                this._appUserPassword = appUserPassword;
                this._appUserCodiceInstallazione = appUserCodiceInstallazione;
                this._token = token;
            }
        }

        public bool IsLogged => this._isLogged;
        public string AppUserName => this._appUserName;
        public string AppUserPassword => this._appUserPassword;
        public string AppUserCodiceInstallazione => this._appUserCodiceInstallazione;
        public string Token => this._token;
        /// <summary>
        /// Unlike the login fields, this can be read and written at any time regardless of login
        /// state.
        /// </summary>
        public string BaseUrl { get => this._baseUrl; set => this._baseUrl = value; }
    }
}

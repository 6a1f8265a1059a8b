/*
 * Signs a user in through a two-step exchange with the "/api/login" endpoint and stores what is
 * needed to sign in again. LoginClick posts only the entered credentials and, on success, keeps
 * the returned database list and sets ShowPopup. HandleClickBusiness then posts the same Email and
 * Password together with the chosen database's Uuid, writes the credentials, name, uuid and token
 * to SecureStorage, and navigates to "/sales". On the first render, OnAfterRenderAsync repeats
 * that second request with the stored values and refreshes only the token. Each path reports
 * failure by clearing IsLoading and setting ErrorLogin.
 */
using MiriTor.Models;
using MiriTor.Shared;
using MiriTor.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace MiriTor.Pages
{
    [Layout(typeof(EmptyLayout))]
    [Route("/")]
    public partial class Login
    {
        [Inject]
        Microsoft.Extensions.Localization.IStringLocalizer<Icons.IconsResource> Localizer { get; set; }

        [Inject]
        IJSRuntime jsRuntime { get; set; }

        [Inject]
        NavigationManager navigationManager { get; set; }

        #region Class Properties

        private string Email { get; set; }
        private string Password { get; set; }
        /// <summary>
        /// Filled from the first login response; each entry supplies the Name and Uuid later passed
        /// to HandleClickBusiness.
        /// </summary>
        private List<DatabaseDatum> nameUuidList { get; set; }
        private bool ShowPopup { get; set; }
        private bool IsLoading { get; set; }
        private bool ErrorLogin { get; set; }

        #endregion

        #region Class Methods

        /// <summary>
        /// Returns without a request or any flag change when either field is null or empty. A
        /// non-success status, a null response and any exception, including a failed
        /// deserialization, all end the same way: IsLoading cleared and ErrorLogin set.
        /// </summary>
        private async void LoginClick()
        {
            if (string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Password))
            {
                return;
            }

            IsLoading = true;
            // Re-renders before the await so the loading state takes effect while the request is
            // pending.
            this.StateHasChanged();

            try
            {
                var requestData = new
                {
                    email = Email,
                    password = Password
                };

                // No token is passed at this point and the body carries no databaseUuid, so the
                // response lists the databases to choose from.
                var response = await Utilities.MakeRequestAsync("/api/login", HttpMethod.Post, requestData, null, isProtected: false);

                if (response != null)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    if(response.IsSuccessStatusCode)
                    {
                        var loginModel = JsonConvert.DeserializeObject<LoginModel>(responseString);

                        // If deserialization yields null, this access throws and the catch reports
                        // a login error.
                        nameUuidList = loginModel.databaseData;
                        IsLoading = false;
                        ShowPopup = true;
                        this.StateHasChanged();
                    }
                    else
                    {
                        IsLoading = false;
                        ErrorLogin = true;
                        this.StateHasChanged();
                    }
                }
                else
                {
                    IsLoading = false;
                    ErrorLogin = true;
                    this.StateHasChanged();
                }
            }
            catch
            {
                IsLoading = false;
                ErrorLogin = true;
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Reuses Email and Password from the first step, so it only works while those still hold
        /// the values LoginClick sent. It hides the popup before sending, so on failure the list is
        /// not shown again by this method.
        /// </summary>
        private async void HandleClickBusiness(string Name, string Uuid)
        {
            ShowPopup = false;
            IsLoading = true;
            this.StateHasChanged();

            try
            {
                var requestData = new
                {
                    email = Email,
                    password = Password,
                    databaseUuid = Uuid
                };

                var response = await Utilities.MakeRequestAsync("/api/login", HttpMethod.Post, requestData, null, isProtected: false);

                if (response != null)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        LoginModel loginModel = JsonConvert.DeserializeObject<LoginModel>(responseString);

                        // The email, password and uuid keys are the ones OnAfterRenderAsync reads
                        // for automatic sign-in. The token key is read by other pages, for example
                        // MessageHistory, to authorise requests.
                        await SecureStorage.SetAsync("email", Email);
                        await SecureStorage.SetAsync("password", Password);
                        await SecureStorage.SetAsync("name", Name);
                        await SecureStorage.SetAsync("uuid", Uuid);
                        await SecureStorage.SetAsync("token", loginModel.token);

                        IsLoading = false;
                        this.StateHasChanged();

                        // forceLoad false keeps the navigation inside the app. replace false adds
                        // a history entry rather than replacing the current one.
                        navigationManager.NavigateTo("/sales", false, false);
                    }
                    else
                    {
                        IsLoading = false;
                        ErrorLogin = true;
                        this.StateHasChanged();
                    }
                }
                else
                {
                    IsLoading = false;
                    ErrorLogin = true;
                    this.StateHasChanged();
                }
            }
            catch
            {
                IsLoading = false;
                ErrorLogin = true;
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Runs only on the first render. All three stored values must be non-empty; if any is
        /// missing, nothing changes and the form stays as it is. A stored uuid skips the database
        /// choice and goes straight to the second login step.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                string email = await SecureStorage.GetAsync("email");
                string password = await SecureStorage.GetAsync("password");
                string uuid = await SecureStorage.GetAsync("uuid");

                if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(uuid))
                {
                    IsLoading = true;

                    this.StateHasChanged();

                    try
                    {
                        var requestData = new
                        {
                            email = email,
                            password = password,
                            databaseUuid = uuid
                        };

                        var response = await Utilities.MakeRequestAsync("/api/login", HttpMethod.Post, requestData, null, isProtected: false);

                        if (response != null)
                        {
                            var responseString = await response.Content.ReadAsStringAsync();

                            if (response.IsSuccessStatusCode)
                            {
                                LoginModel loginModel = JsonConvert.DeserializeObject<LoginModel>(responseString);

                                // Only the token is rewritten. The stored email, password, name
                                // and uuid keep their earlier values.
                                await SecureStorage.SetAsync("token", loginModel.token);

                                IsLoading = false;
                                this.StateHasChanged();
                                navigationManager.NavigateTo("/sales", false, false);
                            }
                            else
                            {
                                IsLoading = false;
                                ErrorLogin = true;
                                this.StateHasChanged();
                            }
                        }
                        else
                        {
                            IsLoading = false;
                            ErrorLogin = true;
                            this.StateHasChanged();
                        }
                    }
                    catch
                    {
                        IsLoading = false;
                        ErrorLogin = true;
                        this.StateHasChanged();
                    }
                }
            }
        }

        #endregion
    }
}

/*
 * Shows a paged list of messages fetched from "/api/telveto/messages" using the token kept in
 * SecureStorage. LoadItems runs once on initialisation and again after PreviousPage or NextPage
 * moves currentPage within its bounds. Each successful response replaces the message list and
 * updates totalPages.
 */
using MiriTor.Models;
using MiriTor.Shared;
using MiriTor.Utils;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Microsoft.Extensions.Localization;

namespace MiriTor.Pages
{
    [Layout(typeof(SimpleLayout))]
    [Route("/messagehistory")]
    public partial class MessageHistory
    {
        [Inject]
        IStringLocalizer<Icons.IconsResource> Localizer { get; set; }

        #region Class Properties

        /// <summary>
        /// One-based page number sent as the page query parameter.
        /// </summary>
        private int currentPage { get; set; } = 1;

        /// <summary>
        /// Page size sent as the count parameter.
        /// </summary>
        private int count { get; set; } = 20;

        /// <summary>
        /// Holds the value from the last successful response and stays 0 until then. With
        /// currentPage 1, the check 1 &gt;= 0 makes NextPage do nothing before any load succeeds.
        /// </summary>
        private int totalPages { get; set; }

        private List<Message> messagesList { get; set; }

        private bool IsLoading { get; set; }

        #endregion

        #region Class Methods

        protected override async Task OnInitializedAsync()
        {
            await LoadItems();
        }

        /// <summary>
        /// With currentPage 2 and count 20, the request goes to
        /// "/api/telveto/messages?page=2&amp;count=20". messagesList and totalPages are assigned
        /// only on success, so after any failure the previous values stay in place.
        /// </summary>
        private async Task LoadItems()
        {
            IsLoading = true;
            this.StateHasChanged();

            try
            {
                var requestUri = $"/api/telveto/messages?page={currentPage}&count={count}";
                var token = await SecureStorage.GetAsync("token");

                var response = await Utilities.MakeRequestAsync(requestUri, HttpMethod.Get, null, token);

                if (response != null)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        MessageHistoryModel messageHistoryModel = JsonConvert.DeserializeObject<MessageHistoryModel>(responseString);

                        totalPages = messageHistoryModel.totalPages;
                        messagesList = messageHistoryModel.messages;

                        IsLoading = false;
                        this.StateHasChanged();
                    }
                    else
                    {
                        IsLoading = false;
                        this.StateHasChanged();
                    }
                }
                else
                {
                    IsLoading = false;
                    this.StateHasChanged();
                }
            }
            catch
            {
                IsLoading = false;
                this.StateHasChanged();
            }
        }

        private async void PreviousPage()
        {
            // Page 1 is the lower bound, so no request is made there.
            if(currentPage == 1)
            {
                return;
            }

            currentPage -= 1;
            await LoadItems();
        }

        private async void NextPage()
        {
            // Using >= also blocks paging when totalPages is 0. For example, with totalPages 3 and
            // currentPage 3, the method returns without loading.
            if(currentPage >= totalPages)
            {
                return;
            }

            currentPage += 1;
            await LoadItems();
        }

        #endregion
    }
}

/*
 * Loads videos matching a name and category filter from a web service, and optionally the list of
 * video categories, exposing both as change-notifying lists. LoadServiceData sends Name and
 * Category as request parameters on a Video DTO and replaces Videos with its Output when the fetch
 * completes. IsBusy is raised before each fetch and cleared in both the completion and failure
 * handlers.
 */
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel.Base;
using ReactiveUI;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections.Concurrent;
using System.Reactive.Linq;


namespace TalreLio.ViewModel
{
    public class PlannerViewModel : AdvancedBaseReactiveViewModel
    {
        public string Name { get; set; }
        
        public string Category { get; set; }

        private List<VideoCategory> categories;
        public List<VideoCategory> Categories
        {
            get
            {
                return categories;
            }
            set
            {
                // RaiseAndSetIfChanged notifies only when a different value is assigned, so
                // observers see whole-list replacements, not edits made inside the current list.
                this.RaiseAndSetIfChanged(ref categories, value);
            }
        }
        private List<Video> videos;
        public List<Video> Videos
        {
            get
            {
                return videos;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref videos, value);
            }
        }

        public PlannerViewModel(String name, String category)
        {
            this.Name = name;
            this.Category = category;
        }
        
        public PlannerViewModel()
        {
        }

        public async void LoadServiceData(bool loadCategories=false)
        {
            // A new DTO per call carries this request's parameters, and after fetching, its
            // results in Output.
            Video dto = new Video();
            IsBusy = true;
            dto.AddRequestParameter("Name", this.Name);
            dto.AddRequestParameter("Category", this.Category);
            dto.OnComplete += (sender, e) =>
            {
                IsBusy = false;
                this.Videos = dto.Output.ToList();
                // Categories are requested only after videos arrive, so IsBusy drops to false and
                // immediately returns to true until the second fetch ends.
                if (loadCategories)
                {
                    LoadCategories();

                }
            };
            dto.OnFailure += (sender, e) =>
            {
                IsBusy = false;
            };
            dto.Fetch();
        }


        public async void LoadCategories()
        {
            IsBusy = true;
            VideoCategory dto = new VideoCategory();
            dto.OnComplete += (sender, e) =>
            {
                IsBusy = false;
                this.Categories = dto.Output.ToList();
            };
            dto.OnFailure += (sender, e) =>
            {
                IsBusy = false;
            };
            // Handlers are attached before Fetch so they are in place when the request finishes.
            dto.Fetch();
        }
    }
}

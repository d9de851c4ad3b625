namespace TalreLio.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using TalreLio.DAL.WebService;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.ViewModel.Base;

    using ReactiveUI;

    /// <summary>
    /// Creates and updates the user's own trainings; the reply lands in UpdateSharingResult.
    /// </summary>
    public class MyTrainingViewModel : AdvancedBaseReactiveViewModel
    {
        private DBReturnDTO updateSharingResult;

        public string UserId { get; set; }

        public DBReturnDTO UpdateSharingResult
        {
            get { return updateSharingResult; }
            set { this.RaiseAndSetIfChanged(ref updateSharingResult, value); }
        }

        /// <summary>
        /// Name, description and the training's videos.
        /// </summary>
        public ReactiveCommand<Tuple<string, string, List<Video>>, bool> CreateTrainingByUserId { get; private set; }

        /// <summary>
        /// Name, description, training id, the videos now and the videos before the edit.
        /// </summary>
        public ReactiveCommand<Tuple<string, string, string, List<Video>, List<Video>>, bool> UpdateTrainingByUserId { get; private set; }

        public MyTrainingViewModel()
        {
            CreateTrainingByUserId = ReactiveCommand.CreateFromTask<Tuple<string, string, List<Video>>, bool>(
                t => SaveTraining("InsertTraining", TrainingPayload(t.Item1, t.Item2, t.Item3)));
            UpdateTrainingByUserId = ReactiveCommand.CreateFromTask<Tuple<string, string, string, List<Video>, List<Video>>, bool>(t =>
            {
                PostPayload payload = TrainingPayload(t.Item1, t.Item2, t.Item4);
                payload.AddItem("Id", t.Item3);
                // Videos taken off the training since it was loaded.
                payload.AddItem("RemovedVideos", TrainingViewModel.IdList("Video", t.Item5.Where(v => !t.Item4.Any(x => x.Id == v.Id)).Select(v => v.Id)));
                return SaveTraining("UpdateTraining", payload);
            });
        }

        private PostPayload TrainingPayload(string name, string description, List<Video> videos)
        {
            PostPayload payload = new PostPayload();
            payload.AddItem("Name", name);
            payload.AddItem("Description", description);
            payload.AddItem("User", UserId);
            payload.AddItem("Videos", TrainingViewModel.IdList("Video", videos.Select(v => v.Id)));
            return payload;
        }

        private Task<bool> SaveTraining(string method, PostPayload payload) => Run(async () =>
        {
            UpdateSharingResult = await TrainingViewModel.PostJson<DBReturnDTO>(method, payload);
            return UpdateSharingResult.IsSuccess;
        });
    }
}

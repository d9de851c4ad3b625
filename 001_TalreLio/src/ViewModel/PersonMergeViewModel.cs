using System.Collections.Generic;

using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel.Base;

using ReactiveUI;

namespace TalreLio.ViewModel
{
    /// <summary>
    /// The persons the user is contact person for (GetContactPerson), and removal of one of them.
    /// </summary>
    public class PersonMergeViewModel : AdvancedBaseReactiveViewModel
    {
        private List<ContactPerson> personList;

        public List<ContactPerson> PersonList
        {
            get
            {
                return personList;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref personList, value);
            }
        }

        /// <summary>
        /// showBusy false reloads quietly; a failed load keeps the old list.
        /// </summary>
        public void GetContactPerson(string personId, bool showBusy)
        {
            if (showBusy)
            {
                IsBusy = true;
            }

            ContactPerson dto = new ContactPerson();
            dto.AddRequestParameter("PersonId", personId);
            dto.OnComplete += (sender, e) =>
            {
                PersonList = dto.Output;
            };
            dto.OnFinished += (sender, e) =>
            {
                IsBusy = false;
            };
            dto.Fetch();
        }

        public void DeleteContactPerson(string id, string userId)
        {
            new ContactPerson().DeleteContactPerson1(id, userId);
        }
    }
}

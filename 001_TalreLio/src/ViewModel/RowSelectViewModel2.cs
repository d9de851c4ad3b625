/*
 * Loads the rows that match a fixed union, division, gender and club name from the web service as
 * XML and publishes them in RowsRx. The filter values are captured once in the constructor, so
 * each run of GetRows repeats the same query.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Reactive;
using TalreLio;

using TalreLio.ViewModel.Base;
using ReactiveUI;
using TalreLio.ViewModel;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.DAL.WebService;

namespace TalreLio.ViewModel
{
    public class RowSelectViewModel2 : AdvancedBaseReactiveViewModel
    {
        public string UnionId { get; private set; }
        public string ClubName { get; private set; }
        public string GenderId { get; private set; }
        public string DivisionId { get; private set; }

        public ReactiveCommand<Unit, bool> GetRows { get; private set; }

        private List<Row> rowsRx;
        public List<Row> RowsRx { get { return rowsRx; } set { this.RaiseAndSetIfChanged(ref rowsRx, value); } }

        public RowSelectViewModel2(string unionId, string clubName, string genderId, string divisionId)
        {
            UnionId = unionId;
            ClubName = clubName;
            GenderId = genderId;
            DivisionId = divisionId;
            
            GetRows = ReactiveCommand.CreateFromTask(_ => GetRowsImpl());
        }

        private async Task<bool> GetRowsImpl()
        {
            // IsBusy is set before the try, and each exit path below clears it again.
            IsBusy = true;

            // This Row instance exists only so that ParseList can be called on the returned XML.
            var dto = new Row();
            try
            {
                var proxy = new ServiceProxy<string>("GetRows")
                {
                    Format = Global.DataFormat.Xml
                };

                // The four constructor values go out as named request parameters on every call.
                proxy.AddRequestParameter("UnionId", UnionId);
                proxy.AddRequestParameter("DivisionId", DivisionId);
                proxy.AddRequestParameter("GenderId", GenderId);
                proxy.AddRequestParameter("ClubName", ClubName);

                var xml = await proxy.Get();

                // Only a non-null response replaces RowsRx. A null response or an exception leaves
                // it unchanged, clears IsBusy and reports false.
                if (xml != null)
                {
                    RowsRx = dto.ParseList(xml);

                    IsBusy = false;
                    return true; /* Success */
                }
                IsBusy = false;   /* no data response in time */
                return false;               /* so status a failed attempt at Web Svc */
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                IsBusy = false; /* in case of exception */
                return false;
            }
        }
    }
}

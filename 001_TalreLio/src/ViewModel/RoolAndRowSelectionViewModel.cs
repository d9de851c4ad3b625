/*
 * View model that fetches rows and pools from the web service for a chosen union, club, gender and
 * division. The constructor stores the filter values and creates both commands. GetRowSeletion
 * sends all four filters and fills Rows. InitRows then supplies a row id and club name, after
 * which GetPoolSeletion sends those two and fills Pools. Both methods set IsBusy around the call
 * and resolve to true whatever happens.
 */
using System;
using TalreLio.ViewModel.Base;
using ReactiveUI;
using System.Reactive;
using System.Threading.Tasks;
using System.Collections.Generic;

using TalreLio.DAL.WebService;
using DTO = TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    public class RoolAndRowSelectionViewModel : AdvancedBaseReactiveViewModel
    {
        /// <summary>
        /// Set only by InitRows; after construction alone it has no value.
        /// </summary>
        string RowId;
        public string UnionId { get; set; }
        public string ClubName { get; set; }
        public string GenderId { get; set; }
        public string DivisionId { get; set; }

        List<DTO.Row> rows = null;
        public List<DTO.Row> Rows
        {
            get { return this.rows; }
            set { this.RaiseAndSetIfChanged(ref rows, value); }
        }

        List<DTO.Pool> pools = null;
        public List<DTO.Pool> Pools
        {
            get { return pools; }
            set { this.RaiseAndSetIfChanged(ref pools, value); }
        }

        public ReactiveCommand<Unit, bool> GetRowSeletion { get; private set; }
        public ReactiveCommand<Unit, bool> GetPoolSeletion { get; private set; }

        public RoolAndRowSelectionViewModel(string unionId, string clubName,string genderId , string divisionId)
        {
            UnionId = unionId;
            ClubName = clubName;
            GenderId = genderId;
            DivisionId = divisionId;
            Initiate();
        }

        /// <summary>
        /// Also calls Initiate, which replaces both command properties with new instances, so views
        /// must bind to the properties again to use them.
        /// </summary>
        public void InitRows(string rowId , string clubName)
        {
            RowId = rowId;
            ClubName = clubName;
            Initiate();
        }


        public void Initiate()
        {
            GetRowSeletion = ReactiveCommand.CreateFromTask<bool>(_ => GetRowSeletionImpl());
            GetPoolSeletion = ReactiveCommand.CreateFromTask<bool>(_ => GetPoolSeletionImpl());
        }


        /// <summary>
        /// Sends UnionId, DivisionId, GenderId and ClubName as named XML request parameters and
        /// parses the reply with Row.ParseList. A null reply keeps the old Rows; an exception is
        /// written to the console.
        /// </summary>
        async Task<bool> GetRowSeletionImpl()
        {
            IsBusy = true;
            var dto = new DTO.Row();
            try
            {
                var sp = new ServiceProxy<string>("GetRows") { Format = Global.DataFormat.Xml };
                sp.AddRequestParameter("UnionId",UnionId);
                sp.AddRequestParameter("DivisionId", DivisionId);
                sp.AddRequestParameter("GenderId", GenderId);
                sp.AddRequestParameter("ClubName", ClubName);
                string response = null;
                if ((response = await sp.Get()) != null)
                    Rows = dto.ParseList(response);

            }
            catch (Exception ex) { Console.WriteLine(ex.Message); return true; } finally { IsBusy = false; }

            return true;
        }

        /// <summary>
        /// Sends RowId and ClubName, so it needs InitRows to have run first for RowId to carry a
        /// value; ClubName may differ from the constructor's if InitRows changed it.
        /// </summary>
        async Task<bool> GetPoolSeletionImpl()
        {
            IsBusy = true;
            var dto = new DTO.Pool();
            try
            {
                var sp = new ServiceProxy<string>("GetPools") { Format = Global.DataFormat.Xml };
                sp.AddRequestParameter("RowId", RowId);
                sp.AddRequestParameter("ClubName", ClubName);
                string response = null;
                if ((response = await sp.Get()) != null)
                    Pools = dto.ParseList(response);

            }
            catch (Exception ex) { Console.WriteLine(ex.Message); return true; } finally { IsBusy = false; }

            return true;
        }

    }
}

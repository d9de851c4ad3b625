/*
 * Fetches one pool's data for the current user and keeps it for the view, with a flag that shows
 * while the request is outstanding. LoadServiceData sends the pool id and the user id to the
 * GetPool service method. The handlers store the output, or turn the error into an exception,
 * before raising the base-class notifications.
 */
using System;

using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    public class PoolInfoViewModel : BaseViewModel
    {
        public PoolInfo Data;
        public bool IsLoadingData;
        private string poolId;
        
        public PoolInfoViewModel(string poolId)
        {
            this.poolId = poolId;
        }
        
        public override void LoadServiceData()
        {
            base.LoadServiceData();
            // Cleared in both handlers before any notification, so subscribers see false.
            IsLoadingData = true;
            
            PoolInfo dto = new PoolInfo();
            dto.AddRequestParameter("PoolId", poolId);
            dto.AddRequestParameter("UserId", UserAccount.GetUserId());
            
            dto.OnComplete += (sender, e) =>
            {
                IsLoadingData = false;
                Data = dto.Output;
                RaiseOnDataReady();
            };
            
            dto.OnFailure += (sender, e) =>
            {
                IsLoadingData = false;
                
                if (e.Exception != null)
                {
                    RaiseOnFailure(e.Exception);
                }
                else if (e.ErrorDescription.HasVisibleCharacters())
                {
                    RaiseOnFailure(new Exception(e.ErrorDescription));
                }
                else
                {
                    RaiseOnFailure(new Exception("Unknown error"));
                }
            };
            
            // The handlers are attached above, so they are in place before the request is sent.
            dto.FetchByMethod("GetPool");
        }
    }
}

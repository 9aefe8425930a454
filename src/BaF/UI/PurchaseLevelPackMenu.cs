/*
 * Shows the level pack purchase menu. The shop button closes it and opens the shop menu on a fixed
 * tab. Back plays the "Close" animator trigger, and OnCloseAnimationFinished returns to the
 * previous menu. Both of those handlers pass exceptions to the shared handler.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using I2.Loc;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.BaF.Config;
using DorneBex.BaF.Units;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    public class PurchaseLevelPackMenu : MenuBaseComponent
    {
        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        private void Initialise()
        {
        }

        #region Event Processing

        public void OnShopButtonPressed()
        {
            // This menu is closed first so the shop opens in its place.
            MenuManager.Instance().CloseActiveMenu();
            // The "as" cast yields null if the opened menu is not a ShopMenu.
            ShopMenu shopMenu = MenuManager.Instance().OpenMenu(MenuID.Shop) as ShopMenu;
            shopMenu.OpenTab(4);
        }

        public void OnBackPressed()
        {
            try
            {
                GetComponent<Animator>().SetTrigger("Close");
            }
            catch (Exception e)
            {
                Utils.ExceptionHandler.HandleException(e);
            }
        }

        public void OnCloseAnimationFinished()
        {
            try
            {
                // MenuManager decides which menu "back" returns to.
                MenuManager.Instance().GoBack();
            }
            catch (Exception e)
            {
                Utils.ExceptionHandler.HandleException(e);
            }
        }

        #endregion
    }
}

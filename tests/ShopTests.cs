/*
 * Enters the shop from the free start menu and checks the plate animation, the sold-out marks, the
 * buy, restore and preview flows against billing, and the ad-driven trial. Product ownership comes
 * from two sources. SavedWith writes it to the save before start. Own records it in the billing
 * inventory, so only a purchase or a restore picks it up. Outcomes are read from drawn items, log
 * lines, the shop camera's zoom state, the enabled kinds, and the raw save bytes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Tests
{
	// The shop, reached from the free start menu as a user does.
	public class ShopTests : TestBase
	{
		// The start menu loads the save and starts billing; settled, the fade-in is over.
		void EnterShop(bool settle = true)
		{
			// The start menu has to run first, since it loads the save and starts billing, which
			// the shop relies on.
			player.Start("StartMenu_FreeMobile");
			Run("wait 1");
			TapOn("Shop");
			// Frames are stepped one at a time until the shop scene is loaded, so a test that
			// skips the settle wait can watch the plates slide in from the start.
			while (Engine.loadedScene != "ShopMobile") { player.Frames(1); }
			if (settle) { Run("wait 4"); }
		}

		static void Own(params ShopDefine.eProductID[] products)
		{
			// The enum value indexes ShopDefine.ProductIDList to get the billing product ID that
			// is recorded as owned.
			foreach (ShopDefine.eProductID p in products) { Prime31.GoogleIAB.RecordOwned(ShopDefine.ProductIDList[(int)p]); }
		}

		// The plate draws its sold-out mark from its atlas (uv 0.5, 0.565).
		static bool SoldOut(int plate) { return Drawn("ShopPlate" + plate + " uv(0.5, 0.565,"); }

		/// <summary>
		/// All seven plates count as in once each one's left edge is left of the right screen edge.
		/// </summary>
		static bool PlatesIn() { return Enumerable.Range(0, 7).All(i => RectOf("ShopPlate" + i).x < Screen.width); }

		static bool Zoomed() { return Find<ShopCamera>().IsZoom(); }

		/// <summary>
		/// Reads the byte at offset 8 plus the kind index, just past the two 4-byte ints at the
		/// start of the save, and treats 1 as unlocked.
		/// </summary>
		bool Saved(AnimalDefine.eKind kind) { return File.ReadAllBytes(Path.Combine(dataDir, "en49t5hi97ho"))[8 + (int)kind] == 1; }

		static bool Enabled(params AnimalDefine.eKind[] kinds) { return kinds.All(k => Find<AnimalPrefabManager>().IsEnable(k)); }

		/// <summary>
		/// The three kinds of pack indices 0, 1 and 4, as unlocked by AnimalUtil.Unlock_AnimalPack.
		/// </summary>
		static readonly AnimalDefine.eKind[] Pack0 = {
			AnimalDefine.eKind.eAnimal_Giraffe, AnimalDefine.eKind.eAnimal_PolarBear, AnimalDefine.eKind.eAnimal_Owl };
		static readonly AnimalDefine.eKind[] Pack1 = {
			AnimalDefine.eKind.eAnimal_Lion, AnimalDefine.eKind.eAnimal_Gorilla, AnimalDefine.eKind.eAnimal_Tortoise };
		static readonly AnimalDefine.eKind[] Pack4 = {
			AnimalDefine.eKind.eAnimal_Hippo, AnimalDefine.eKind.eAnimal_Eagle, AnimalDefine.eKind.eAnimal_Camel };

		[Fact]
		public void Plates_slide_in_and_owned_packs_show_sold_out()
		{
			// The plates are not drawn for the first frames after the load. By 0.5 s they are
			// drawn but still off screen, and by 1.5 s all of them are in.
			SavedWith(ShopDefine.eProductID.Lion);
			EnterShop(false);
			Run("frames 3");
			Assert.False(Drawn("ShopPlate"));
			Run("wait 0.5");
			Assert.True(Drawn("ShopPlate0") && !PlatesIn());
			Run("wait 1");
			Assert.True(PlatesIn());
			Assert.True(SoldOut(1));
			Assert.False(SoldOut(0) || SoldOut(2) || SoldOut(5) || SoldOut(6));
			Assert.True(Drawn("Back") && Drawn("Restore") && Drawn("Advertise"));
		}

		[Fact]
		public void With_every_pack_owned_the_non_ads_plate_is_sold_out_and_the_ad_trial_is_gone()
		{
			// Once all five animal packs are owned, plates 0 to 5 are sold out but the viewer
			// plate 6 is not, and the ad trial button is hidden because no pack is left to try.
			SavedWith(ShopDefine.eProductID.PolarBear, ShopDefine.eProductID.Lion, ShopDefine.eProductID.WTiger,
				ShopDefine.eProductID.Panda, ShopDefine.eProductID.Hippo);
			EnterShop();
			Assert.True(Enumerable.Range(0, 6).All(SoldOut));
			Assert.False(SoldOut(6));
			Assert.False(Drawn("Advertise"));
		}

		[Fact]
		public void Buying_unpaid_zooms_asks_billing_shows_the_error_and_brings_the_plates_back()
		{
			EnterShop();
			TapOn("ShopPlate0");
			Run("wait 1");
			Assert.True(Zoomed() && Drawn("ShopYes") && Drawn("ShopNo") && !Drawn("ShopPlate"));
			TapOn("ShopYes");
			Run("wait 0.5");
			// No product was recorded as owned, so billing refuses the purchase and the shop shows
			// its error dialog.
			Assert.True(Logged("billing: purchase animalpack_north failed (not paid)"));
			Assert.True(Drawn("ShopDialogErrorOccurred"));
			// A tap in the middle dismisses the dialog. 1.5 s later the zoom has ended and the
			// plates are back, with pack 0 still locked.
			Run("tap 640 360", "wait 1.5");
			Assert.False(Drawn("ShopDialog") || Drawn("ShopYes") || Zoomed());
			Assert.True(PlatesIn() && !SoldOut(0));
			Assert.False(Enabled(Pack0));
		}

		[Fact]
		public void No_goes_back_at_once_and_sold_out_plates_show_the_sold_out_view()
		{
			SavedWith(ShopDefine.eProductID.Lion, ShopDefine.eProductID.Safari_Viewer);
			EnterShop();
			TapOn("ShopPlate2");
			Run("wait 1");
			TapOn("ShopNo");
			Run("wait 1.5");
			// No must not reach billing at all.
			Assert.False(Logged("billing: purchase") || Zoomed());
			Assert.True(PlatesIn());

			TapOn("ShopPlate1");
			Run("wait 1");
			// An owned pack opens the sold-out view, with no Yes button offered.
			Assert.True(Zoomed() && Drawn("ShopSoldOut") && !Drawn("ShopYes"));
			TapOn("ShopSoldOut");
			Run("wait 1.5");
			Assert.True(PlatesIn() && !Zoomed());

			// The owned viewer's preview stops when its sold-out view is left, or when its time ends.
			TapOn("ShopPlate6");
			// Opening the owned viewer plate spawns preview animals, and leaving the view removes
			// them.
			Run("wait 1");
			Assert.NotNull(Find<AnimalBehaviour>());
			TapOn("ShopSoldOut");
			Run("wait 1.5");
			Assert.True(PlatesIn() && Find<AnimalBehaviour>() == null);
			TapOn("ShopPlate6");
			// If left alone, the preview is still up after 29 s and gone by 32 s.
			Run("wait 29");
			Assert.True(Drawn("ShopSoldOut") && Find<AnimalBehaviour>() != null);
			Run("wait 3");
			Assert.True(PlatesIn() && Find<AnimalBehaviour>() == null);
		}

		[Fact]
		public void An_owned_last_pack_is_bought_unlocked_saved_sold_out_and_brings_the_whale()
		{
			SavedWith(ShopDefine.eProductID.PolarBear, ShopDefine.eProductID.Lion, ShopDefine.eProductID.WTiger, ShopDefine.eProductID.Panda);
			// Hippo is owned in billing but not in the save. A purchase of plate 4 must therefore
			// succeed, unlock and save its kinds, and add the whale now that all five packs are
			// owned.
			Own(ShopDefine.eProductID.Hippo);
			EnterShop();
			TapOn("ShopPlate4");
			Run("wait 1");
			TapOn("ShopYes");
			Run("wait 0.5");
			Assert.True(Drawn("ShopDialogPurchaseSuccess"));
			Assert.True(Enabled(Pack4) && Pack4.All(Saved));
			Assert.True(Enabled(AnimalDefine.eKind.eAnimal_Whale) && Saved(AnimalDefine.eKind.eAnimal_Whale));
			Run("tap 640 360", "wait 1.5");
			// The all-animals plate 5 is marked sold out as well.
			Assert.True(SoldOut(4) && SoldOut(5));
		}

		[Fact]
		public void The_viewer_plate_previews_the_creators_for_its_time_then_goes_back()
		{
			EnterShop();
			TapOn("ShopPlate6");
			// Between 10 and 29 s the zoom and the Yes button stay up with animals spawned, and by
			// 32 s the shop is back with none left.
			Run("wait 10");
			Assert.True(Zoomed() && Drawn("ShopYes"));
			Assert.NotEmpty(Object.FindObjectsOfType<AnimalBehaviour>());
			Run("wait 19");
			Assert.True(Zoomed());
			Run("wait 3");
			Assert.True(PlatesIn() && !Zoomed());
			Assert.Empty(Object.FindObjectsOfType<AnimalBehaviour>());
		}

		[Fact]
		public void Restore_with_nothing_owned_changes_nothing()
		{
			EnterShop();
			TapOn("Restore");
			Run("wait 1.5");
			// An empty inventory must be reported and change no plate or kind.
			Assert.True(Logged("billing: inventory lists 0 purchase(s)"));
			Assert.True(PlatesIn() && Drawn("Restore"));
			Assert.DoesNotContain(Enumerable.Range(0, 7), SoldOut);
			Assert.False(Enabled(Pack0) || Enabled(Pack1) || Enabled(Pack4));
		}

		[Fact]
		public void Restore_reapplies_and_saves_owned_products()
		{
			Own(ShopDefine.eProductID.Lion);
			EnterShop();
			TapOn("Restore");
			Run("wait 1.5");
			Assert.True(Logged("billing: inventory lists 1 purchase(s)"));
			// Restoring the Lion pack unlocks and saves its three kinds only. The whale stays
			// locked because the other packs are not owned.
			Assert.True(Enabled(Pack1) && Pack1.All(Saved));
			Assert.False(Enabled(AnimalDefine.eKind.eAnimal_Whale));
			Assert.True(SoldOut(1) && !SoldOut(0));
		}

		[Fact]
		public void Without_billing_restore_and_purchase_show_the_error_dialog()
		{
			// A player started at the shop never initialised billing.
			Shop_StoreKit.billingNotSupportedEvent("not initialised");
			player.Start("ShopMobile");
			Run("wait 2");
			TapOn("Restore");
			Run("wait 0.5");
			Assert.True(Drawn("ShopDialogErrorOccurred"));
			Run("tap 640 360", "wait 1");
			Assert.True(PlatesIn());
			TapOn("ShopPlate3");
			Run("wait 1");
			TapOn("ShopYes");
			Run("wait 0.5");
			Assert.True(Drawn("ShopDialogErrorOccurred"));
			Assert.False(Logged("billing:"));
		}

		[Fact]
		public void A_finished_ad_starts_a_trial_opens_the_result_and_removes_the_banner()
		{
			EnterShop();
			// Before any trial, the banner and the notification mark are both shown.
			Assert.True(Drawn("MelletiaBanner") && Drawn("NotificationMark"));
			TapOn("Advertise");
			Run("frames 2");
			Assert.NotNull(Find<TrialUnlockUIConfirm>());
			Assert.False(Drawn("ShopPlate") || Drawn("Back"));
			Run("wait 1.2");
			// The ad result is set before button2 confirms, so the shown video reports Finished.
			Advertisement.nextResult = ShowResult.Finished;
			Run("press button2", "wait 0.5");
			Assert.True(Logged("ads: video shown, Finished"));
			Assert.NotNull(Find<TrialUnlockUIResult>());
			int pack = TrialUnlockMgr.GetUnlockPackIdx();
			// The trial may pick any of packs 0 to 4, since none is owned here.
			Assert.InRange(pack, 0, 4);
			Assert.True(Logged("banner: removed") && !Drawn("MelletiaBanner"));
			Run("wait 1", "tap 640 360", "wait 1");
			Assert.Null(Find<TrialUnlockUIResult>());
			Assert.True(PlatesIn() && !Drawn("NotificationMark"));
			// The trial unlocks its pack without recording it as a bought transaction.
			Assert.True(TrialUnlockMgr.IsUnlock() && !ShopUtil.CheckExist_Transaction(pack));
		}

		[Fact]
		public void Cancel_or_a_skipped_ad_goes_back_with_no_trial()
		{
			EnterShop();
			TapOn("Advertise");
			// button1 cancels the confirm dialog before any ad is shown.
			Run("wait 1.2", "press button1", "wait 0.5");
			Assert.Null(Find<TrialUnlockUIConfirm>());
			Assert.False(Logged("ads:"));
			Assert.True(PlatesIn());

			TapOn("Advertise");
			// No result is set here, and the ad reports Skipped. That gives no result dialog and
			// no trial, and the banner stays.
			Run("wait 1.2", "press button2", "wait 0.5");
			Assert.True(Logged("ads: video shown, Skipped"));
			Assert.Null(Find<TrialUnlockUIResult>());
			Assert.True(PlatesIn() && Drawn("MelletiaBanner"));
			Assert.False(TrialUnlockMgr.IsUnlock());
		}

		[Fact]
		public void Back_slides_the_plates_out_fades_and_loads_the_previous_scene()
		{
			EnterShop();
			Assert.False(Drawn("Fade"));
			TapOn("Back");
			Run("wait 0.5");
			// Half a second after Back, the fade has started and the plates have left the screen.
			Assert.True(Drawn("Fade") && !PlatesIn());
			Run("wait 4");
			Assert.Equal("StartMenu_FreeMobile", Engine.loadedScene);
		}
	}
}

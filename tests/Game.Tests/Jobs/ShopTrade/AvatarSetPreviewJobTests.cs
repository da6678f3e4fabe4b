using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class AvatarSetPreviewJobTests
    {
        // the avatar catalogue NPC (180, shop 1) opens the catalogue of its shop: a bar per category of
        // AvatarSetPreviewCategory.json with that shop, a bar opens its preview on the character; the close button closes it
        [Fact]
        public void AvatarCatalogueListsTheCategoriesOfItsShop()
        {
            FieldWorld.Enter();
            AvatarSetPreview.AvatarSetPreviewWindow window = null;
            try
            {
                FieldNpc.Talk(180);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<AvatarSetPreview.AvatarSetPreviewWindow>()) != null, 10f), "no catalogue");
                FieldWorld.Run(() => false, 0.5f);
                string name = GlobalResources.instance.avatarSetPreviewCategoryData.FindAll(1)[0].name;
                Assert.False(string.IsNullOrEmpty(name));
                Transform bar = window.transform.Find("Scroll/Content").GetChild(0);
                Assert.Equal(name, bar.Find("NameLabel").GetComponent<Text>().text);
                // the category tapped opens its preview on the character; its close button gives the catalogue back
                Player.Click(bar.gameObject);
                ShopPreview.ShopPreviewWindow preview = null;
                Assert.True(FieldWorld.Run(() => (preview = Object.FindObjectOfType<ShopPreview.ShopPreviewWindow>()) != null && preview.gameObject.activeInHierarchy, 5f), "no preview");
                FieldWorld.Run(() => false, 0.5f);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.LABEL_300039), preview.transform.Find("Base/TitleText").GetComponent<Text>().text);
                Assert.Equal("Alice", preview.transform.Find("Base/PlayerNameText").GetComponent<Text>().text);
                Player.Click(preview.transform.Find("Base/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => !preview.gameObject.activeInHierarchy && window.gameObject.activeInHierarchy, 5f), "the preview did not close");
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<AvatarSetPreview.AvatarSetPreviewController>() == null, 5f), "the catalogue stayed open");
            }
            finally
            {
                if (window != null) Player.Click(window.transform.Find("CloseButton").gameObject);
                FieldWorld.Leave();
            }
        }
    }
}

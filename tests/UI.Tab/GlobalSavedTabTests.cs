using System;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources.Custom;
using Dranetia.Serenity.Resources.Requests;
using Newtonsoft.Json;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Tab
{
    /// <summary>
    /// Saved tabs kept on the in-memory system the way the workspace manager saves them: a global tab has no owner, so
    /// every user lists it; a personal one is listed by its owner only.
    /// </summary>
    public class GlobalSavedTabTests
    {
        [Fact]
        public async Task AGlobalTabIsListedForEveryUser_APersonalOneForItsOwnerOnly()
        {
            var admin = (await StandInSession.SignIn()).SerSystem;
            // A fresh Guid makes each name unique, so tabs left on the shared in-memory system by
            // other runs cannot pass the checks, and cleanup deletes only these two.
            var global = new SerTab { Name = "Global " + Guid.NewGuid() };
            var personal = new SerTab { Name = "Personal " + Guid.NewGuid() };
            var adminObjects = await admin.GetSerDataObjectsAsync();
            // The saves are asserted so that a failed save is not mistaken for a listing rule.
            Assert.True(await adminObjects.AddDataObjectAsync(new SerNewDataObjectRequest(SerTab.CLIENT_TYPE, JsonConvert.SerializeObject(global)) { Global = true }));
            Assert.True(await adminObjects.AddDataObjectAsync(new SerNewDataObjectRequest(SerTab.CLIENT_TYPE, JsonConvert.SerializeObject(personal)) { Global = false }));
            try
            {
                // A second sign-in as a different user, who does not own the personal tab.
                var operatorTabs = (await (await StandInSession.SignIn("operator", "operator123")).SerSystem.GetSerDataObjectsAsync(SerTab.CLIENT_TYPE)).Items.Select(d => SerTab.ParseDataObject(d).Name).ToList();
                var adminTabs = (await admin.GetSerDataObjectsAsync(SerTab.CLIENT_TYPE)).Items.Select(d => SerTab.ParseDataObject(d).Name).ToList();

                Assert.Contains(global.Name, operatorTabs);
                Assert.DoesNotContain(personal.Name, operatorTabs);
                Assert.Contains(global.Name, adminTabs);
                Assert.Contains(personal.Name, adminTabs);
            }
            finally
            {
                // Matches on the serialized data, which holds the tab name; it runs in finally so
                // the tabs are removed even when an assertion fails.
                foreach (var saved in (await admin.GetSerDataObjectsAsync(SerTab.CLIENT_TYPE)).Items.Where(d => d.Data.Contains(global.Name) || d.Data.Contains(personal.Name)))
                {
                    await saved.DeleteAsync();
                }
            }
        }
    }
}

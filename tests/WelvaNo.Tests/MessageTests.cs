/*
 * Checks notices and internal mail through the site. Content is sent as Base64 by Site.B64 and
 * comes back decoded in the JSON lists, which is how tests find their rows. Titles come from
 * Site.Unique, so rows left by earlier runs aren't matched. Mail checks log in as the admin and as
 * new people to see who may change or delete a mail.
 */
using System.Linq;
using Xunit;

namespace WelvaNo.Tests
{
    /// <summary>Notices and internal mail.</summary>
    public class MessageTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test logs in afresh.
        /// </summary>
        private readonly Site site = Site.Login();

        [Fact]
        public void NoticeIsAddedChangedAndDeleted()
        {
            string title = Site.Unique("公告");
            // Con is Base64 of UTF-8. GetPublicity answers the decoded HTML, as the next assertion
            // shows.
            Assert.Equal("ok", (string)site.Json("/Message/PublicityOperate", "type", "add", "Title", title, "Con", Site.B64("<p>周五开会</p>"))["Statu"]);
            var notice = site.Json("/Home/GetPublicity").Single(p => (string)p["Title"] == title);
            Assert.Equal("<p>周五开会</p>", (string)notice["Con"]);
            Assert.Equal("管理员", (string)notice["UserName"]);
            // The id is read as a string and reused in later form fields and paths.
            string id = (string)notice["id"];

            Assert.Equal("ok", (string)site.Json("/Message/PublicityOperate", "type", "modify", "id", id, "Title", title, "Con", Site.B64("改期"))["Statu"]);
            var changed = site.Json("/Home/GetPublicity").Single(p => (string)p["id"] == id);
            Assert.Equal("改期", (string)changed["Con"]);
            // A modify keeps the notice's original Subtime.
            Assert.Equal((string)notice["Subtime"], (string)changed["Subtime"]);

            Assert.Equal("ok", (string)site.Json("/Message/DeletePublicity/" + id)["Statu"]);
            Assert.DoesNotContain(site.Json("/Home/GetPublicity"), p => (string)p["id"] == id);
            // Deleting an id that is already gone answers "error".
            Assert.Equal("error", (string)site.Json("/Message/DeletePublicity/" + id)["Statu"]);
        }

        [Fact]
        public void NoticeWithoutTitleOrContentIsRefused()
        {
            // An empty title, an empty Con and a Con that decodes to one space all get the same
            // refusal, so whitespace-only content counts as missing.
            Assert.Equal("系统错误：参数缺失", (string)site.Json("/Message/PublicityOperate", "type", "add", "Title", "", "Con", Site.B64("x"))["Msg"]);
            Assert.Equal("系统错误：参数缺失", (string)site.Json("/Message/PublicityOperate", "type", "add", "Title", "x", "Con", "")["Msg"]);
            Assert.Equal("系统错误：参数缺失", (string)site.Json("/Message/EmailOperate", "type", "add", "Title", "x", "Con", Site.B64(" "))["Msg"]);
        }

        [Fact]
        public void MailIsSentToAnotherUserAndDeleted()
        {
            string idCard = Site.Unique("MAIL");
            // The ID card is the new person's login account; the person logs in with the default
            // password at the next login.
            int recipient = site.AddPerson(Site.Unique("M"), "收件人", idCard);
            // The mail page lists the person as a recipient option keyed by their id.
            Assert.Contains("<option value=\"" + recipient + "\">收件人</option>", site.Post("/Message/EMail"));
            string title = Site.Unique("邮件");
            Assert.Equal("ok", (string)site.Json("/Message/EmailOperate", "type", "add", "RecipientID", recipient.ToString(), "Title", title, "Con", Site.B64("请查收"))["Statu"]);

            // The recipient sees the mail with both sender and recipient names and the decoded
            // content.
            var received = Site.Login(idCard).Json("/Home/getEmail").Single(m => (string)m["Title"] == title);
            Assert.Equal("管理员", (string)received["SendName"]);
            Assert.Equal("收件人", (string)received["UserName"]);
            Assert.Equal("请查收", (string)received["Con"]);
            string id = (string)received["id"];
            // The sender's own mail list holds the same mail.
            Assert.Contains(site.Json("/Home/getEmail"), m => (string)m["id"] == id);

            // only the sender changes a mail, and only its sender or recipient deletes it
            var changedByRecipient = Site.Login(idCard).Json("/Message/EmailOperate", "type", "modify", "id", id, "RecipientID", recipient.ToString(), "Title", title, "Con", Site.B64("改写"));
            Assert.Equal("error", (string)changedByRecipient["Statu"]);
            string other = Site.Unique("OTHER");
            site.AddPerson(Site.Unique("O"), "旁人", other);
            // A third person who is neither sender nor recipient can't delete the mail.
            Assert.Equal("error", (string)Site.Login(other).Json("/Message/DeleteEmail/" + id)["Statu"]);
            // The content is still the original text, so neither refused call changed it.
            Assert.Equal("请查收", (string)site.Json("/Home/getEmail").Single(m => (string)m["id"] == id)["Con"]);
            Assert.Contains("\"RecipientName\":\"收件人\"", site.Post("/Message/EMail"));

            // The same modify from the sender is accepted.
            Assert.Equal("ok", (string)site.Json("/Message/EmailOperate", "type", "modify", "id", id, "RecipientID", recipient.ToString(), "Title", title, "Con", Site.B64("已更正"))["Statu"]);
            Assert.Equal("已更正", (string)site.Json("/Home/getEmail").Single(m => (string)m["id"] == id)["Con"]);

            // Afterwards the mail is gone from the sender's list.
            Assert.Equal("ok", (string)site.Json("/Message/DeleteEmail/" + id)["Statu"]);
            Assert.DoesNotContain(site.Json("/Home/getEmail"), m => (string)m["id"] == id);
        }
    }
}

using System.Collections;
using System.Collections.Specialized;
using System.Runtime.Remoting.Messaging;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Spring.Context.Support;
using WelvaNo.Model;
using WelvaNo.Web.Controllers;

namespace WelvaNo.Tests
{
    /// <summary>
    /// The login page as a person uses it: a test can't read the captcha image, so the site's LoginController, built from its
    /// object definitions, runs here with a request, response and ASP.NET session of its own. The session id it answers
    /// is a memcached session of the running site.
    /// </summary>
    public class PageLogin : HttpContextBase
    {
        private class PageRequest : HttpRequestBase
        {
            public readonly NameValueCollection Fields = new NameValueCollection();
            /// <summary>
            /// Only the indexer is served, from Fields. Other HttpRequestBase members throw
            /// NotImplementedException.
            /// </summary>
            public override string this[string key] => Fields[key];
        }

        private class PageResponse : HttpResponseBase
        {
            /// <summary>
            /// Created up front so SessionId always finds the cookie. A login writes the session id
            /// it answers into it.
            /// </summary>
            private readonly HttpCookieCollection cookies = new HttpCookieCollection { new HttpCookie("sessionId") };
            public override HttpCookieCollection Cookies => cookies;
        }

        private class PageSession : HttpSessionStateBase
        {
            private readonly Hashtable items = new Hashtable();
            /// <summary>
            /// A missing key reads as null, as in an ASP.NET session.
            /// </summary>
            public override object this[string name] { get => items[name]; set => items[name] = value; }
        }

        private readonly PageRequest request = new PageRequest();
        private readonly PageResponse response = new PageResponse();
        private readonly PageSession session = new PageSession();
        private readonly LoginController controller;

        public override HttpRequestBase Request => request;
        public override HttpResponseBase Response => response;
        public override HttpSessionStateBase Session => session;
        public string SessionId => response.Cookies["sessionId"].Value;

        public PageLogin()
        {
            // a new data session, as each request of the site has
            CallContext.FreeNamedDataSlot("dbSession");
            CallContext.FreeNamedDataSlot("dbContext");
            // Taken from the object definitions, so its services are wired as on the site.
            controller = (LoginController)ContextRegistry.GetContext().GetObject("LoginController");
            // With this context, the controller's Request, Response and Session are the ones
            // above.
            controller.ControllerContext = new ControllerContext(this, new RouteData(), controller);
        }

        /// <summary>Shows the captcha; answers its code, read off the session as a person reads the image.</summary>
        public string ShowCaptcha()
        {
            controller.ShowValidateCode();
            // ShowValidateCode leaves the code under "validateCode".
            return (string)session["validateCode"];
        }

        /// <summary>Posts the form with the code of a captcha shown for it.</summary>
        public MessageModel Post(string account, string password)
        {
            return Post(account, password, ShowCaptcha());
        }

        /// <summary>
        /// Takes an explicit code, so a test can post a wrong one.
        /// </summary>
        public MessageModel Post(string account, string password, string code)
        {
            request.Fields["LoginAccount"] = account;
            request.Fields["LoginPwd"] = password;
            request.Fields["ValidateCode"] = code;
            // The cast fails unless UserLogin answers a JsonResult carrying a MessageModel.
            return (MessageModel)((JsonResult)controller.UserLogin()).Data;
        }
    }
}

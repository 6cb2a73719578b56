/*
 * Builds an HTML page from titled sections. Append adds a heading, a paragraph and a rule for each
 * section. HtmlContent wraps them in a header that carries the title and the time the property is
 * read, and turns every newline into a line break.
 */
using System;
using System.Text;

namespace DictationTool.ViewModel
{
    class HtmlBuilder
    {
        public HtmlBuilder(string title)
        {
            this.title = title;
        }

        private string title;
        private StringBuilder contentBuilder = new StringBuilder();
        public string HtmlContent
        {
            get
            {
                // Newlines are replaced after the page is assembled, so they become breaks in
                // titles and values alike.
                return string.Format("{0}{1}{2}", GenerateHeader(), contentBuilder, GenerateFooter()).Replace("\n", "<br/>");
            }
        }

        public void Append(string title, string value)
        {
            contentBuilder.AppendFormat("<h4>{0}</h4><p>{1}</p><hr/>", title, value);
        }

        private StringBuilder GenerateHeader()
        {
            StringBuilder builder = new StringBuilder("<html><body>");
            // DateTime.Now is taken on each read, so two reads can show different times.
            builder.AppendFormat("<h1>{0}</h1><h3>{1}</h3><hr/>", title, DateTime.Now);
            return builder;
        }

        private string GenerateFooter()
        {
            return "</body></html>";
        }
    }
}

/*
 * Reads a template file from its mapped path and appends a hidden span with the publish time,
 * BasicField.SystemVersion and BasicField.DBOption, returning the combined HTML.
 */
using System;
using GALVATRA.Framework.Common.Components;

namespace GALVATRA.Framework.Common.Utility
{
    public class GALVATRATemplates
    {
        public string SiteTemplates(string File)
        {
            string html = FileSystemObject.ReadFile(Tools.GetMapPath(File));
            html += "<span style=\"display:none\">Published at " + DateTime.Now + ", Powered By " + BasicField.SystemVersion +
                " (" + BasicField.DBOption +
                ") www.portal.example</span>";
            return html;
        }
    }
}

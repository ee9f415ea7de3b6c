/*
 * An item template made of one ready-built control: the layout editor builds a div of tools and
 * hands it to a panel-bar item as its template, and InstantiateIn places that div in the item.
 */
using System.Web.UI;

namespace UserAccountManager.Admin
{
    public class TemplateItem : ITemplate
    {
        private readonly Control content;

        public TemplateItem(Control content)
        {
            this.content = content;
        }

        public void InstantiateIn(Control container)
        {
            container.Controls.Add(content);
        }
    }
}

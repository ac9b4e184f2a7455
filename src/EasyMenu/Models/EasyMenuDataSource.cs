/*
 * Describes where menu items come from: a data object plus the names of the fields that supply id,
 * parent id, title, URL and images. Sources chain through SubMenuDataSource, forming a singly
 * linked list in which each link describes one further source. All of the shorter
 * AddSubMenuDataSource overloads funnel into the seven-argument version, filling omitted field
 * names with empty strings.
 */
namespace Soltetix
{
    public class EasyMenuDataSource
    {
        public object DataSource;
        public string DataIdField;
        public string DataParentIdField;
        public string DataTitleField;
        public string DataUrlField;
        public string DataImageUrlField;
        public string DataImageActiveUrlField;
        public EasyMenuDataSource SubMenuDataSource;

        /// <summary>
        /// Replaces any existing sub-source rather than adding another, and returns the new one so
        /// calls can chain to build deeper levels, e.g.
        /// root.AddSubMenuDataSource(...).AddSubMenuDataSource(...).
        /// </summary>
        public EasyMenuDataSource AddSubMenuDataSource(object pDataSource, string pDataIdField, string pDataParentIdField, string pDataTitleField, string pDataUrlField, string pDataImageUrlField, string pDataImageActiveUrlField)
        {
            SubMenuDataSource = new EasyMenuDataSource();
            SubMenuDataSource.DataSource = pDataSource;
            SubMenuDataSource.DataIdField = pDataIdField;
            SubMenuDataSource.DataParentIdField = pDataParentIdField;
            SubMenuDataSource.DataTitleField = pDataTitleField;
            SubMenuDataSource.DataUrlField = pDataUrlField;
            SubMenuDataSource.DataImageUrlField = pDataImageUrlField;
            SubMenuDataSource.DataImageActiveUrlField = pDataImageActiveUrlField;
            return SubMenuDataSource;
        }

        /// <summary>
        /// Only the active-image field name is left empty here.
        /// </summary>
        public EasyMenuDataSource AddSubMenuDataSource(object pDataSource, string pDataIdField, string pDataParentIdField, string pDataTitleField, string pDataUrlField, string pDataImageUrlField)
        {
            return AddSubMenuDataSource(pDataSource, pDataIdField, pDataParentIdField, pDataTitleField, pDataUrlField, pDataImageUrlField, "");
        }

        /// <summary>
        /// Both image field names become empty strings.
        /// </summary>
        public EasyMenuDataSource AddSubMenuDataSource(object pDataSource, string pDataIdField, string pDataParentIdField, string pDataTitleField, string pDataUrlField)
        {
            return AddSubMenuDataSource(pDataSource, pDataIdField, pDataParentIdField, pDataTitleField, pDataUrlField, "", "");
        }

        /// <summary>
        /// The URL and both image field names become empty strings.
        /// </summary>
        public EasyMenuDataSource AddSubMenuDataSource(object pDataSource, string pDataIdField, string pDataParentIdField, string pDataTitleField)
        {
            return AddSubMenuDataSource(pDataSource, pDataIdField, pDataParentIdField, pDataTitleField, "", "", "");
        }
    }
}

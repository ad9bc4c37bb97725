/*
 * Renders an editor for the parse settings of scraped source servers and supplies chart data for
 * the last 60 days of scraping results. Server settings are loaded once per request through
 * FacadeSecured, the one selected in ddlServers is deserialized into a ParseSetting, and
 * reflection turns its simple and list properties (plus those of its Advertiser, Broker and
 * Property parts) into UIFilterDTO rows bound to nested list view and repeater controls. On save,
 * the same control tree is walked in reverse to write the edited values back onto a freshly
 * deserialized ParseSetting. That setting is then stored as a new ServerSetting row, after which
 * the cache is cleared and everything is rebound.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.DataScraper;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Enums;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DTO;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured
{
    public partial class Filter : Page
    {
        #region FIELDS

        /// <summary>
        /// Per-request cache behind Filters; null means not loaded yet, and LbSave_Click sets it
        /// back to null to force a reload after inserting.
        /// </summary>
        private List<ServerSetting> filters;

        #endregion

        #region PROPERTIES

        public List<ServerSetting> Filters
        {
            get
            {
                // Loads lazily on first access, so every later lookup in the same request shares
                // one list and one query.
                if (filters == null)
                    using (var f = new FacadeSecured())
                        filters = f.GetFilters(-1);

                return filters;
            }
        }

        #endregion

        #region AJAX METHODS

        public bool IsLoggedAsAdmin()
        {
            // Lowercases the name first, so "Admin" and "ADMIN" match as well.
            return User.Identity.Name.ToLowerInvariant() == "admin";
        }

        /// <summary>
        /// Builds a JavaScript array-literal string: a header row followed by one row per calendar
        /// day of results for the selected server.
        /// </summary>
        public string GetDataForLineChart()
        {
            StringBuilder result;
            using (var f = new FacadeSecured())
            {
                DateTime minDate = DateTime.Now.AddDays(-60);

                var parseSetting = GetParseSetting();
                // Returns a quoted empty JS string when no server is selected, because an
                // unmatched selection yields a new ParseSetting.
                if (parseSetting.SourceServerId <= 0)
                    return "''";

                result = new StringBuilder();

                // TruncateTime moves the cutoff to midnight 60 days ago, so the whole first day is
                // included.
                var data = f.Context.ServerResultSet
                    .Where(x => x.CreateDate > DbFunctions.TruncateTime(minDate) && x.SourceServerId == parseSetting.SourceServerId);

                result.AppendFormat("[['x', 'Urls', 'Upraveno', 'Vloženo', 'Chyb', 'Čas', 'Nemovitostí', 'Makléřů', 'RK'],");

                // Grouping happens in memory after AsEnumerable, keyed by the culture-dependent
                // short date string; group order is whatever order the query returns.
                foreach (var group in data.AsEnumerable().GroupBy(x => x.CreateDate.GetValueOrDefault().ToShortDateString()))
                {
                    var items = group.ToList();

                    // Activity counts are summed per day, while the last three columns divide by
                    // the number of runs that day to give a per-run figure, e.g. RealtyCount 10
                    // and 15 over two runs gives 25 / 2.
                    result.AppendFormat(
                        "[ '{0}', {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}],",
                        group.Key,
                        items.Sum(x => x.AllDetailUrlCount),
                        items.Sum(x => x.UpdatedCount),
                        items.Sum(x => x.InsertedCount),
                        items.Sum(x => x.ErrorsCount),
                        items.Sum(x => x.ParsingTime),
                        items.Sum(x => x.RealtyCount) / items.Count,
                        items.Sum(x => x.BrokerCount) / items.Count,
                        items.Sum(x => x.AdvertiserCount) / items.Count);
                }

                // Drops the trailing comma of the last row and closes the outer array; with no
                // data this leaves just the header row inside it.
                result = result.Remove(result.Length - 1, 1).Append("]");
            }

            return result.ToString();
        }

        #endregion

        #region EVENTS

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// PreRender runs after click handlers, so the filter form always reflects the selection as
        /// it stands after any save.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // The server list is bound only on the first request, so the user's selection survives
            // postbacks.
            if (!Page.IsPostBack)
                DdlServersDataBind();

            FiltersDatabind();
        }

        private void DdlServersDataBind()
        {
            ddlServers.DataSource = Filters.OrderBy(x => x.SourceServerId);
            ddlServers.DataBind();
        }

        /// <summary>
        /// Maps internal group names to Czech display labels; unknown names are returned unchanged.
        /// </summary>
        public string GetMainCategoryName(String name)
        {
            switch (name)
            {
                case "setting":
                    return "Hlavní nastavení";
                case "Advertiser":
                    return "Realitní kancelář";
                case "Broker":
                    return "Makléř";
                case "Property":
                    return "Nemovitost";
                default:
                    return name;
            }
        }

        /// <summary>
        /// Matches the dropdown's selected value against ServerSetting.Name and returns a fresh
        /// deserialized copy on every call, so edits to one copy never leak into another.
        /// </summary>
        private ParseSetting GetParseSetting()
        {
            var setting = Filters
                .Where(x => x.Name == ddlServers.SelectedValue)
                .FirstOrDefault();

            if (setting == null)
                return new ParseSetting();

            return SettingsConstants.DeSerialize<ParseSetting>(setting.ParseSettingSerialized);
        }

        #endregion

        #region DATABINDS

        /// <summary>
        /// Binds four groups: the root setting and its Advertiser, Broker and Property parts, each
        /// keyed by the name SettingsConstants.GetPropertyName produces.
        /// </summary>
        private void FiltersDatabind()
        {
            var setting = GetParseSetting();
            // Overrides the stored encoding, so the form always shows the web name of UTF-8.
            setting.Encoding = Encoding.UTF8.WebName;

            var uiFilters = new List<KeyValuePair<string, List<UIFilterDTO>>>
                                {
                                    new KeyValuePair<string, List<UIFilterDTO>>(SettingsConstants.GetPropertyName(() => setting), GetUiSettingForObject(setting)),
                                    new KeyValuePair<string, List<UIFilterDTO>>(SettingsConstants.GetPropertyName(() => setting.Advertiser), GetUiSettingForObject(setting.Advertiser)),
                                    new KeyValuePair<string, List<UIFilterDTO>>(SettingsConstants.GetPropertyName(() => setting.Broker), GetUiSettingForObject(setting.Broker)),
                                    new KeyValuePair<string, List<UIFilterDTO>>(SettingsConstants.GetPropertyName(() => setting.Property), GetUiSettingForObject(setting.Property))
                                };

            lvFilters.DataSource = uiFilters;
            lvFilters.DataBind();
            // Refreshes the UpdatePanel so the rebound list is sent during partial postbacks.
            upFilters.Update();
        }

        private List<UIFilterDTO> GetUiSettingForObject<T>(T obj)
        {
            var result = new List<UIFilterDTO>();
            foreach (PropertyInfo info in obj.GetType().GetProperties())
            {
                UIFilterDTO values = GetObjectItemDetail(obj, info);
                // Properties of unsupported types come back with no Name and are skipped.
                if (!string.IsNullOrEmpty(values.Name))
                    result.Add(values);
            }

            // OrderBy is stable, so the second sort by the size of the first row keeps Name as the
            // tie-breaker; single-value fields (one cell per row) come before list properties
            // whose rows have one cell per item property.
            return result.OrderBy(x => x.Name).OrderBy(x => x.ValueCollection[0].Count).ToList();
        }

        /// <summary>
        /// Builds a two-digit number from a category digit (value kind) and a type digit (owning
        /// object) and casts it to the enum, e.g. a List&lt;ParseSettingPath&gt; on
        /// ParseSettingBroker gives "2" + "2" = 22, and a String on ParseSetting gives 79.
        /// </summary>
        private FilterForDisplayCategory GetUICategory<T>(T obj, string typeName = "")
        {
            int category = 0;
            int type = 0;
            switch (obj.GetType().Name)
            {
                case "ParseSettingAdvertiser":
                    type = 1;
                    break;
                case "ParseSettingBroker":
                    type = 2;
                    break;
                case "ParseSettingProperty":
                    type = 3;
                    break;
                case "ParseSetting":
                    type = 9;
                    break;
            }

            if (!string.IsNullOrEmpty(typeName))
                switch (typeName)
                {
                    case "ParseSettingPath":
                        category = 2;
                        break;
                    case "ParseSettingItem":
                        category = 5;
                        break;
                    case "String":
                        category = 7;
                        break;
                    case "Int32":
                        category = 8;
                        break;
                    case "Boolean":
                        category = 9;
                        break;
                }

            // With no typeName the category stays 0, so "0" + "1" parses to 1.
            return (FilterForDisplayCategory)int.Parse(category.ToString() + type.ToString());
        }

        private UIFilterDTO GetObjectItemDetail<T>(T obj, PropertyInfo info)
        {
            var result = new UIFilterDTO();
            var valueList = new List<List<KeyValuePair<string, string>>>();
            string typeName = string.Empty;

            object listObj = obj.GetType().GetProperty(info.Name).GetValue(obj);
            // Uses the runtime type when a value exists and falls back to the declared type for
            // nulls.
            Type listType = listObj != null ? listObj.GetType() : info.PropertyType;

            if (listType.IsGenericType)
            {
                switch (listType.GenericTypeArguments[0].Name)
                {
                    case "ParseSettingItem":
                        var itemProp = (listObj as List<ParseSettingItem>);
                        // Appends a blank item to the live list so the form offers an empty row
                        // for adding a new entry.
                        itemProp.Add(new ParseSettingItem());

                        foreach (var item in itemProp)
                        {
                            valueList.Add(GetSettingValue(item));
                            // After the loop, typeName holds the element type name, since the list
                            // always has at least the blank item.
                            typeName = item.GetType().Name;
                        }
                        break;

                    case "ParseSettingPath":
                        var itemPath = (listObj as List<ParseSettingPath>);
                        itemPath.Add(new ParseSettingPath());

                        foreach (var item in itemPath)
                        {
                            valueList.Add(GetSettingValue(item));
                            typeName = item.GetType().Name;
                        }
                        break;
                }
            }
            else if (listType.IsPrimitive || listType.Name == "String")
            {
                // Nulls are shown as empty strings.
                var simpleValue = obj.GetType().GetProperty(info.Name).GetValue(obj) != null
                    ? obj.GetType().GetProperty(info.Name).GetValue(obj).ToString()
                    : string.Empty;

                valueList.Add(new List<KeyValuePair<string, string>>
                              {
                                  new KeyValuePair<string, string>(
                                      info.Name,
                                      simpleValue)
                              });

                // The second, empty row has the same single-cell size as the value row, so the
                // stable sort below keeps the real value first.
                valueList.Add(new List<KeyValuePair<string, string>>
                              {
                                  new KeyValuePair<string, string>(
                                      info.Name,
                                      string.Empty)
                              });//add empty for case of text where is zero rows 

                typeName = info.PropertyType.Name;
            }
            else
                return result;

            result.Category = GetUICategory(obj, typeName);
            result.Name = info.Name;
            result.ValueCollection = valueList.OrderBy(x => x.Count).ToList();

            return result;
        }

        /// <summary>
        /// Flattens every public property of an item into name/text pairs; enum values become their
        /// member names.
        /// </summary>
        private List<KeyValuePair<string, string>> GetSettingValue<T>(T obj)
        {
            var result = new List<KeyValuePair<string, string>>();
            foreach (PropertyInfo info in obj.GetType().GetProperties())
            {
                var valueName = obj.GetType().GetProperty(info.Name).GetValue(obj) != null
                    ? obj.GetType().GetProperty(info.Name).GetValue(obj).ToString()
                    : string.Empty;
                result.Add(new KeyValuePair<string, string>(info.Name, valueName));
            }

            return result;
        }

        protected void RpItemCollection_ItemDataBound(Object sender, RepeaterItemEventArgs e)
        {
            RepeaterItem item = e.Item;

            if (item == null || item.DataItem == null)
            {
                return;
            }

            var data = (KeyValuePair<string, string>) item.DataItem; 
            var txt = item.FindControl("txt") as TextBox;
            var ddl = item.FindControl("ddlMethod") as DropDownList; 

            // The Method cell gets a dropdown of ParserMethod values whose selected value is the
            // integer behind the stored member name; every other cell gets a text box.
            if (data.Key == "Method")
            {
                ddl.DataSource = new MethodEnumDS().GetTextAndIntValues();
                ddl.DataBind();
                ddl.SelectedValue = ((int)Enum.Parse(typeof(ParserMethod), data.Value)).ToString();
                ddl.Visible = true;
                txt.Visible = false;
            }
            else
            {
                txt.Text = data.Value;
                txt.Visible = true;
                ddl.Visible = false;
            }
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Order matters: form values are applied to a fresh copy, the cached entry is updated, and
        /// then a new row is inserted rather than the existing one being modified.
        /// </summary>
        protected void LbSave_Click(object sender, EventArgs e)
        {
            var setting = GetParseSetting();

            GetParseSettingFromForm(setting);

            //REFRESH LOCAL VAR
            var filter = Filters.Where(x => x.Name == ddlServers.SelectedValue).FirstOrDefault();
            if (filter != null)
                filter.ParseSettingSerialized = SettingsConstants.Serialize<ParseSetting>(setting);
            
            //save
            FiltersDatabind();
            using (var f = new FacadeSecured())
            {
                var item = new ServerSetting
                           {
                               Name = setting.ServerName,
                               SourceServerId = setting.SourceServerId,
                               ParseSettingSerialized = SettingsConstants.Serialize<ParseSetting>(setting),
                               ModifyDate = DateTime.Now
                           };

                f.Context.ServerSettingSet.Add(item);
                f.Context.SaveChanges();
            }

            //refresh all
            filters = null;
            DdlServersDataBind();
            // The saved row's Name is the setting's ServerName, and GetParseSetting matches on
            // Name, so reselecting by ServerName keeps the edited server active.
            ddlServers.SelectedValue = setting.ServerName;
            FiltersDatabind();   
        }

        /// <summary>
        /// Each outer repeater item is one value row; its inner repeater yields key/value cells,
        /// and empty keys or values are left out of that row's dictionary.
        /// </summary>
        private void TryFillItemFromForm<T>(T obj, string name, Repeater rep)
        {
            var list = new List<Dictionary<string,string>>();
            foreach (RepeaterItem item in rep.Items)
            {
                var dic = new Dictionary<string, string>();
                var innerRep = item.FindControl("rpItemCollection") as Repeater;
                foreach (RepeaterItem descendant in innerRep.Items)
                {
                    var keyHid = descendant.FindControl("hfItemCol") as HiddenField;
                    var valueTxt = descendant.FindControl("txt") as TextBox;
                    var valueDdl = descendant.FindControl("ddlMethod") as DropDownList;

                    // Text box text takes priority, with the dropdown used only when the text is
                    // empty, which is the case for Method cells.
                    if (!string.IsNullOrEmpty(keyHid.Value) && !string.IsNullOrEmpty(valueTxt.Text))
                        dic[keyHid.Value] = valueTxt.Text;
                    else if (!string.IsNullOrEmpty(keyHid.Value) && !string.IsNullOrEmpty(valueDdl.SelectedValue))
                        dic[keyHid.Value] = valueDdl.SelectedValue;
                    
                }

                list.Add(dic);
            }

            var propInfo = obj.GetType().GetProperty(name);
            if (propInfo.PropertyType.IsPrimitive || propInfo.PropertyType.Name == "String")
            {
                 // Applies only when the first row holds exactly this property's key, so clearing
                 // a simple field leaves an empty dictionary and the stored value unchanged.
                 if (list.Count > 0 && list[0].Count == 1 && list[0].ContainsKey(propInfo.Name))
                 {
                     string value = list[0][name];
                     switch (propInfo.PropertyType.Name)
                     {
                         case "Int32":
                             int intValue;
                             // Unparsable numbers or booleans are ignored and the old value stays.
                             if (int.TryParse(value, out intValue))
                                 propInfo.SetValue(obj, intValue);
                             break;
                         case "Boolean":
                             bool boolValue;
                             if (bool.TryParse(value, out boolValue))
                                 propInfo.SetValue(obj, boolValue);
                             break;
                         default:
                             propInfo.SetValue(obj, value);
                             break;
                     }
                }
            }
            else if (propInfo.PropertyType.IsGenericType)
            {
                switch (propInfo.PropertyType.GenericTypeArguments[0].Name)
                {
                    case "ParseSettingItem":
                        var itemProp = (propInfo.GetValue(obj) as List<ParseSettingItem>);
                        // Rows are matched to existing items by position, and extra rows are
                        // appended; e.g. two stored items plus the blank row yield a third item.
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (itemProp.Count > i)
                                SetParseSettingItem(itemProp[i], list[i]);
                            else
                                itemProp.Add(SetParseSettingItem(new ParseSettingItem(), list[i]));
                        }

                        // Entries without an XPath are removed, which discards an unused blank row
                        // and lets the user delete an entry by clearing its XPath.
                        itemProp.RemoveAll(x => string.IsNullOrEmpty(x.XPath));
                        break;

                    case "ParseSettingPath":
                        var itemPath = (propInfo.GetValue(obj) as List<ParseSettingPath>);
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (itemPath.Count > i)
                                SetParseSettingPath(itemPath[i], list[i]);
                            else
                                itemPath.Add(SetParseSettingPath(new ParseSettingPath(), list[i]));
                        }

                        itemPath.RemoveAll(x => string.IsNullOrEmpty(x.XPath));
                        break;
                }
            }
        }

        /// <summary>
        /// Every field is overwritten, so a key missing from the row sets that field to an empty
        /// string.
        /// </summary>
        private ParseSettingPath SetParseSettingPath(ParseSettingPath item, Dictionary<string, string> value)
        {
            item.NextXPath = GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.NextXPath));
            item.ParamRange = GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.ParamRange));
            item.Path = GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.Path));
            item.XPath = GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.XPath));

            return item;
        }

        private ParseSettingItem SetParseSettingItem(ParseSettingItem item, Dictionary<string, string> value)
        {
            item.AttributeName = GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.AttributeName));
            item.AttrNameXPath = GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.AttrNameXPath));
            item.AttrValueXPath = GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.AttrValueXPath));
            // The dropdown posts the enum's integer value, which is parsed back into ParserMethod
            // here.
            item.Method = (ParserMethod)int.Parse(GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.Method)));
            item.RegEx = string.Format("{0}", GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.RegEx)));
            item.XPath = GetDictionaryValue(value, SettingsConstants.GetPropertyName(() => item.XPath));

            return item;
        }

        /// <summary>
        /// Missing keys map to an empty string instead of throwing.
        /// </summary>
        private string GetDictionaryValue(Dictionary<string, string> dic, string name)
        {
            try
            {
                return dic[name];
            }
            catch (KeyNotFoundException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The hidden fields carry the group name and the property name, so each row set is routed
        /// to the right object and property.
        /// </summary>
        private void GetParseSettingFromForm(ParseSetting setting)
        {
            foreach (ListViewDataItem item in lvFilters.Items)
            {
                var hfLvMainPropName = item.FindControl("hfLvMainPropName") as HiddenField;
                var rpMain = item.FindControl("prMain") as Repeater;
                
                foreach (RepeaterItem subItem in rpMain.Items)
                {
                    var hfRepMainPropName = subItem.FindControl("hfRepMainPropName") as HiddenField;
                    var rpItem = subItem.FindControl("rpItem") as Repeater;


                    // The root group fills the setting itself; other groups resolve the matching
                    // sub-object by property name through reflection.
                    if (SettingsConstants.GetPropertyName(() => setting) == hfLvMainPropName.Value)
                    {
                        TryFillItemFromForm(setting, hfRepMainPropName.Value, rpItem);
                    }
                    else
                    {
                        TryFillItemFromForm(
                            setting.GetType().GetProperty(hfLvMainPropName.Value).GetValue(setting),
                            hfRepMainPropName.Value, rpItem);
                    }
                }
            }
        }

        #endregion
    }
}

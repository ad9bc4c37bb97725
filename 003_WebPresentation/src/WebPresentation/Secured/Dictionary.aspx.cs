/*
 * Code-behind for an admin page that edits the text-mapping dictionaries held in one Dictionaries
 * object and resolves recorded dictionary problems. Dic deserializes that object from the
 * DictSerialized row with the highest ID. Page_Load rebinds the dictionary list on every request,
 * and on first load it sends realty properties, attribute groups and attributes to the browser as
 * JSON. The two save handlers read the posted rows and change Dic: BtnSaveDic_Click through
 * ManageDic, BtnSave_Click directly. Each also removes resolved DictionaryErrors rows or adds a
 * fresh DictSerialized snapshot, then refreshes its update panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues;
using MeltaNor.JalnoZo.vDataScraper.DataScraper;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources;
using AjaxControlToolkit;
using Realty = MeltaNor.JalnoZo.vDataScraper.Business.Entities.Realty;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured
{
    public class Dictionary : Page
    {
        /// <summary>
        /// Backing field for Dic; DataboundDictionary sets it to null so the next read of Dic
        /// reloads from the database.
        /// </summary>
        private Dictionaries dic;

        private List<KeyValuePair<string, int>> attGroups;

        private List<Business.Entities.Attribute> att;

        /// <summary>
        /// Backing field for RealtyProperties, filled once per page instance.
        /// </summary>
        private List<KeyValuePair<string, string>> realtyProperties;

        /// <summary>
        /// Fields bound by ASP.NET to the page controls with the same IDs.
        /// </summary>
        protected TabContainer tcTabs;
        protected TabPanel tabDictionary;
        protected UpdatePanel upDic;
        protected ListView lvDic;
        protected Button Button1;
        protected TabPanel tabErrors;
        protected UpdatePanel upDicProblem;
        protected Label lCount;
        protected ListView lvDicProblem;
        protected ObjectDataSource odsDicProblem;
        protected Button btnSave;

        /// <summary>
        /// True only when the user name, lower-cased with the invariant culture, equals "admin", so
        /// "Admin" also matches.
        /// </summary>
        public bool IsLoggedAsAdmin()
        {
            return User.Identity.Name.ToLowerInvariant() == "admin";
        }

        /// <summary>
        /// Loads the row with the highest ID and deserializes its DicsSerialized text through
        /// Dictionaries.Load. The facade is disposed once loading ends, so later edits live only in
        /// memory until a handler serializes Dic into a new row.
        /// </summary>
        public Dictionaries Dic
        {
            get
            {
                if (dic == null)
                {
                    using (var fac = new FacadeSecured())
                    {
                        dic =
                            Dictionaries.Load(
                                fac.Context.DictSerializedSet.OrderByDescending(
                                    x => x.ID).FirstOrDefault().DicsSerialized);
                    }
                }

                return dic;
            }
        }

        public List<KeyValuePair<string, int>> AttGroups
        {
            get
            {
                if (attGroups == null)
                {
                    // Name/number pairs that fill ddlKey when a problem is mapped to an attribute
                    // group.
                    attGroups = new PropertyAttributeGroupValueDS().GetTextAndIntValues().ToList();
                }
                return attGroups;
            }
        }

        public List<Business.Entities.Attribute> Att
        {
            get
            {
                if (att == null)
                {
                    using (var fac = new FacadeSecured())
                    {
                        // All attributes are loaded once; the grouping and filtering by GroupId
                        // happen later in memory.
                        att = fac.Context.AttributeSet.ToList();
                    }
                }

                return att;
            }
        }

        public List<KeyValuePair<string, string>> RealtyProperties
        {
            get
            {
                if (realtyProperties == null)
                {
                    var realty = new Realty();
                    // Each public property of Realty becomes a pair whose key and value are both
                    // the property name, so one list can be used for display and for the posted
                    // value.
                    realtyProperties = realty.GetType().GetProperties().Select(
                        x => new KeyValuePair<string, string>(x.Name, x.Name)).ToList();
                    // Drops the last eight entries of that list; fewer than eight properties would
                    // make RemoveRange throw.
                    realtyProperties.RemoveRange(realtyProperties.Count - 8, 8);
                }
                return realtyProperties;
            }
        }

        /// <summary>
        /// Page_Load runs before the button handlers, so on a postback the handlers see a Dic that
        /// DataboundDictionary has just reloaded from the database.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SetCount();
            }


            using (var fac = new FacadeSecured())
            {
                if (!Page.IsPostBack)
                {
                    // Attributes are grouped by GroupId into lists of {Text, ID, Group}, ready for
                    // the JavaScript MyDic object.
                    var groups = Att.Select(
                        x => new { Text = x.Value, ID = x.ID, Group = x.GroupId }).OrderBy(
                            x => x.Group).GroupBy(x => x.Group).ToList();

                    var s = new System.Web.Script.Serialization.JavaScriptSerializer();

                    // The three JSON strings are placed in single quotes as constructor arguments
                    // of MyDic, inside a startup script registered under the key "myDicCall".
                    ScriptManager.RegisterStartupScript(
                        this, GetType(), "myDicCall",
                        string.Format(
                            "var myDic = new MyDic('{0}','{1}','{2}');", s.Serialize(RealtyProperties),
                            s.Serialize(AttGroups), s.Serialize(groups)), true);
                }

                // The problem count is rewritten on every request, postbacks included.
                lCount.Text = "Slovník má <strong>" + fac.GetDicProblemCount().ToString() + "</strong> problémových položek.";
                DataboundDictionary();
            }
        }

        /// <summary>
        /// Builds one list entry per private instance field of Dictionaries, using the field name
        /// as the group name and GetItemsFromDic for its rows.
        /// </summary>
        private void DataboundDictionary()
        {
            // Clearing the cache makes Dic read the newest saved snapshot, so the list reflects
            // what was saved rather than unsaved edits.
            dic = null;
            var listOfDics = new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();
            var myFields = Dic.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (var info in myFields)
            {
                // Fields whose names contain '<' are skipped.
                if (!info.Name.Contains('<'))
                {
                    listOfDics.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(info.Name, GetItemsFromDic(info)));
                }
            }

            lvDic.DataSource = listOfDics;
            lvDic.DataBind();
        }

        /// <summary>
        /// Reads the field's value through reflection. A Dictionary&lt;string,string&gt; field is
        /// turned into pairs of (dictionary value, dictionary key), and a List&lt;string&gt; field
        /// into pairs of (item, item).
        /// </summary>
        private List<KeyValuePair<string, string>> GetItemsFromDic(FieldInfo info)
        {
            var items = new List<KeyValuePair<string, string>>();
            // Three empty pairs come first; after sorting by Key they stay at the front, because
            // an empty key orders before any other text.
            for (int i = 0; i < 3; i++)
            {
                items.Add(new KeyValuePair<string, string>(string.Empty, string.Empty));
            }
            var val = Dic.GetType().GetField(info.Name,
                                             BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Dic);
            // The choice rests on the type name: Dictionary<string,string> has the name
            // "Dictionary`2" and List<string> has "List`1". Other field types return only the
            // three blank rows.
            if (info.FieldType.Name.Contains("Dic"))
            {
                var dic = val as Dictionary<string, string>;
                if (dic != null)
                {
                    foreach (var kvp in dic.ToList())
                    {
                        items.Add(new KeyValuePair<string, string>(kvp.Value, kvp.Key));
                    }
                }
            }
            else if (info.FieldType.Name.Contains("List"))
            {
                var list = val as List<string>;
                if (list != null)
                {
                    foreach (var s in list)
                    {
                        items.Add(new KeyValuePair<string, string>(s, s));
                    }
                }
            }
            // Rows are sorted by pair Key, which is the dictionary value; entries with the same
            // value therefore end up next to each other.
            return items.OrderBy(x => x.Key).ToList();
        }

        private void SetCount()
        {
            using (var fac = new FacadeSecured())
            {
                lCount.Text = "Slovník má <strong>" + fac.GetDicProblemCount().ToString() +
                              "</strong> problémových položek.";
            }
        }

        /// <summary>
        /// Pre-fills a problem row when its DicKey is already mapped. An attribute-group mapping is
        /// checked first and a realty-property mapping second; a key found in neither keeps the
        /// controls' defaults.
        /// </summary>
        protected void LvDicProblem_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            var dataItem = (ListViewDataItem)e.Item;
            if (dataItem.ItemType == ListViewItemType.DataItem)
            {
                var data = (DictionaryErrors)dataItem.DataItem;
                var drop = (DropDownList)(dataItem.FindControl("ddlFirst"));
                var val = SettingsConstants.GetDicValue(data.DicKey, Dic.RealtyAttributeGroups);
                if (!string.IsNullOrEmpty(val))
                {
                    // The stored group name is parsed back to the PropertyAttributeGroupValue enum
                    // and cast to int, so it can match the integer values in AttGroups.
                    var groupId = (int)Enum.Parse(typeof(PropertyAttributeGroupValue), val);
                    // Selects the third item of ddlFirst.
                    drop.SelectedIndex = 2;
                    var attList = new List<KeyValuePair<string, int>>();
                    AddItemsToDdl(ref attList);
                    attList.AddRange(AttGroups);

                    drop = (DropDownList)(dataItem.FindControl("ddlKey"));
                    drop.DataSource = attList;
                    drop.DataBind();
                    // Selecting by groupId needs AttGroups to contain that number; otherwise
                    // setting SelectedValue throws.
                    drop.SelectedValue = groupId.ToString();
                    var hf = (HiddenField)(dataItem.FindControl("hfKey"));
                    // hfKey receives the enum name, which BtnSave_Click later parses again with
                    // Enum.Parse.
                    hf.Value = val;

                    attList.Clear();
                    AddItemsToDdl(ref attList);
                    // The value list holds only the attributes whose GroupId equals the mapped
                    // group, after the "-Vybrat-" placeholder.
                    attList.AddRange(
                        Att.GroupBy(x => x.GroupId).Where(x => x.Key == groupId).SelectMany(x => x).Select(
                            x => new KeyValuePair<string, int>(x.Value, x.ID)).ToList());
                    drop = (DropDownList)(dataItem.FindControl("ddlValue"));
                    drop.DataSource = attList;
                    drop.DataBind();
                    drop.SelectedIndex = 0;
                }
                else
                {
                    val = SettingsConstants.GetDicValue(data.DicKey, Dic.RealtyProperties);
                    if (!string.IsNullOrEmpty(val))
                    {
                        // Selects the fourth item of ddlFirst; the realty property dropdown then
                        // has the mapped property name selected.
                        drop.SelectedIndex = 3;
                        var propList = new List<KeyValuePair<string, string>>();
                        AddItemsToDdl(ref propList);
                        propList.AddRange(RealtyProperties);

                        drop = (DropDownList)(dataItem.FindControl("ddlKey"));
                        drop.DataSource = propList;
                        drop.DataBind();
                        drop.SelectedValue = val;

                        var hf = (HiddenField)(dataItem.FindControl("hfKey"));
                        hf.Value = val;

                    }
                }
            }
        }

        /// <summary>
        /// Puts a "-Vybrat-" placeholder at index 0 whose value is -1 converted to T: the int -1
        /// when T is int, the string "-1" when T is string. The save handler treats "-1" as no
        /// choice.
        /// </summary>
        private void AddItemsToDdl<T>(ref List<KeyValuePair<string, T>> list)
        {
            list.Insert(0, new KeyValuePair<string, T>("-Vybrat-", (T)Convert.ChangeType(-1, typeof(T))));
        }

        /// <summary>
        /// Applies the choice made for each problem row in ddlFirst and then removes the resolved
        /// DictionaryErrors rows. It stores Dic as a new snapshot and saves it all in one
        /// SaveChanges call.
        /// </summary>
        protected void BtnSave_Click(object sender, EventArgs e)
        {
            using (var fac = new FacadeSecured())
            {
                // propertiesToDelete holds keys whose every error row is removed, and attrToDelete
                // holds exact key/value pairs.
                var del = new
                              {
                                  propertiesToDelete = new List<string>(),
                                  attrToDelete = new List<DictionaryErrors>()
                              };

                foreach (ListViewDataItem item in lvDicProblem.Items)
                {
                    var drop = (DropDownList)(item.FindControl("ddlFirst"));
                    var txtKey = (TextBox)(item.FindControl("txtKey"));
                    var hfKey = (HiddenField)(item.FindControl("hfKey"));
                    var valueTxt = (TextBox)(item.FindControl("txtValue"));
                    // "-10" adds the key to IgnoredListKey, skipping duplicates, and clears every
                    // error with that key.
                    if (drop.SelectedValue == "-10")
                    {
                        if (!Dic.IgnoredListKey.Contains(txtKey.Text))
                        {
                            Dic.IgnoredListKey.Add(txtKey.Text);
                        }

                        del.propertiesToDelete.Add(txtKey.Text);
                    }
                    else if (drop.SelectedValue == "-20")
                    {
                        del.attrToDelete.Add(new DictionaryErrors {DicKey = txtKey.Text, DicValue = valueTxt.Text});
                    }
                    else if (drop.SelectedValue == "2")
                    {
                        var hfValue = (HiddenField)(item.FindControl("hfValue"));
                        // The hidden fields carry the client-side selections; empty or "-1" means
                        // the placeholder is still chosen, and then nothing is stored for that
                        // row.
                        if (!string.IsNullOrEmpty(hfKey.Value) && hfKey.Value != "-1")
                        {
                            var groupVal = Enum.Parse(typeof(PropertyAttributeGroupValue), hfKey.Value);
                            // An existing group mapping for the key is never overwritten.
                            if (string.IsNullOrEmpty(
                                SettingsConstants.GetDicValue(txtKey.Text, Dic.RealtyAttributeGroups)))
                            {
                                Dic.RealtyAttributeGroups[txtKey.Text] = groupVal.ToString();
                            }
                            if (!string.IsNullOrEmpty(hfValue.Value) && hfValue.Value != "-1")
                            {
                                var attVal = Enum.Parse(typeof(PropertyAttributeValue), hfValue.Value);
                                // Each attribute group has its own dictionary, looked up by the
                                // group's enum name.
                                var attDic = Dic.GetDictionary(groupVal.ToString());
                                if (string.IsNullOrEmpty(SettingsConstants.GetDicValue(valueTxt.Text, attDic)))
                                {
                                    attDic[valueTxt.Text] = attVal.ToString();
                                }

                                // The error row is removed only when a value was also chosen;
                                // choosing only a group stores the group mapping and leaves the
                                // problem listed.
                                del.attrToDelete.Add(new DictionaryErrors {DicKey = txtKey.Text, DicValue = valueTxt.Text});
                            }
                        }
                    }
                    else if (drop.SelectedValue == "3")
                    {
                        if (!string.IsNullOrEmpty(hfKey.Value) && hfKey.Value != "-1")
                        {
                            if (string.IsNullOrEmpty(SettingsConstants.GetDicValue(txtKey.Text, Dic.RealtyProperties)))
                            {
                                // Stores the key under the chosen realty property name, unless the
                                // key is already mapped.
                                Dic.RealtyProperties[txtKey.Text] = hfKey.Value;
                            }

                            del.propertiesToDelete.Add(txtKey.Text);
                        }
                    }
                }

                var toDel =
                    fac.Context.DictionaryErrorsSet.Where(
                        x => del.propertiesToDelete.Contains(x.DicKey)).ToList();
                fac.Context.DictionaryErrorsSet.RemoveRange(toDel);
                // Pairs whose key is already being cleared as a whole are dropped from
                // attrToDelete, so the same rows are not queried and removed a second time.
                del.propertiesToDelete.ForEach(x => del.attrToDelete.RemoveAll(d => d.DicKey == x));
                var toDelAtr = new List<DictionaryErrors>();
                foreach (var item in del.attrToDelete)
                {
                    toDelAtr.AddRange(
                        fac.Context.DictionaryErrorsSet.Where(x => x.DicKey == item.DicKey && x.DicValue == item.DicValue).ToList());
                }
                fac.Context.DictionaryErrorsSet.RemoveRange(toDelAtr);

                // A new row is appended rather than the old one overwritten; Dic reads the row
                // with the highest ID.
                fac.Context.DictSerializedSet.Add(
                    new DictSerialized
                        {
                            CreateDate = DateTime.Now,
                            DicsSerialized = SettingsConstants.SerializeDictionary(Dic)
                        });

                fac.Context.SaveChanges();
            }

            // The count and the problem list are rebound after the save, so resolved rows
            // disappear from the partial refresh.
            SetCount();
            lvDicProblem.DataBind();
            upDicProblem.Update();
        }

        /// <summary>
        /// Applies edits from the dictionary list to Dic and stores the result as a new snapshot.
        /// </summary>
        protected void BtnSaveDic_Click(object sender, EventArgs e)
        {
            using (var fac = new FacadeSecured())
            {
                foreach (ListViewDataItem item in lvDic.Items)
                {
                    var dicName = (HiddenField)(item.FindControl("hfDicCat"));
                    var repeater = ((Repeater)item.FindControl("rpDicOneFromGroup"));
                    if (repeater != null && repeater.Items.Count > 0)
                    {
                        foreach (RepeaterItem innerItem in repeater.Items)
                        {
                            var hfDeleted =
                                (HiddenField)(innerItem.FindControl("hfDeleted"));
                            var key = (TextBox)(innerItem.FindControl("txtKey"));
                            var val = (TextBox)(innerItem.FindControl("txtValue"));
                            // Values are read from Request.Form by UniqueID, which gives the text
                            // the browser posted regardless of the rebinding done in Page_Load. A
                            // hfDeleted value of "10" marks the row for deletion.
                            var deleted = Request.Form[hfDeleted.UniqueID];
                            var keyTxt = Request.Form[key.UniqueID];
                            var valTxt = Request.Form[val.UniqueID];

                            // The posted txtValue text is passed as the key and the txtKey text as
                            // the value.
                            ManageDic(dicName.Value, valTxt, keyTxt, deleted == "10");
                        }
                    }
                }

                fac.Context.DictSerializedSet.Add(
                    new DictSerialized
                        {
                            CreateDate = DateTime.Now,
                            DicsSerialized =
                                SettingsConstants.SerializeDictionary(Dic)
                        });

                fac.Context.SaveChanges();
            }

            DataboundDictionary();
            upDic.Update();
        }

        /// <summary>
        /// Finds the Dictionaries field named dicName by reflection. A missing dictionary or list
        /// field is created and assigned to it before the change is made.
        /// </summary>
        private void ManageDic(string dicName, string key, string value, bool deleting = false)
        {
            FieldInfo field = Dic.GetType().GetField(dicName,
                                                BindingFlags.NonPublic | BindingFlags.Instance);
            object val = field.GetValue(Dic);
            Dictionary<string, string> dic;
            if (field.FieldType.Name.Contains("Dic"))
            {
                dic = val as Dictionary<string, string>;
                if (dic == null)
                {
                    dic = new Dictionary<string, string>();
                    field.SetValue(Dic, dic);
                }

                // Both key and value must be non-empty; blank rows, such as the three empty rows
                // added by GetItemsFromDic, are ignored.
                if (dic != null && !string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                {
                    if (deleting)
                    {
                        // A key is removed only while another key maps to the same value. With
                        // {"a":"X","b":"X"}, deleting "a" removes it (count 2), but then deleting
                        // "b" keeps it (count 1).
                        if (dic.Where(x => x.Value == value).Count() > 1)
                        {
                            dic.Remove(key);
                        }
                    }
                    else
                    {
                        // Re-posting an unchanged mapping is a no-op.
                        if (SettingsConstants.GetDicValue(key, dic) == value)
                        {
                            return;
                        }

                        if (string.IsNullOrEmpty(SettingsConstants.GetDicValue(key, dic)))
                        {
                            dic[key] = value;
                        }
                        else
                        {
                            // When the key already maps to a different value, the new value is
                            // stored under the key plus a new GUID, so the existing mapping stays
                            // intact.
                            dic[string.Concat(key, Guid.NewGuid())] = value;
                        }
                    }
                }
            }
            else
            {
                var list = val as List<string>;
                if (list == null)
                {
                    list = new List<string>();
                    field.SetValue(Dic, list);
                    // A newly created list is also assigned to IgnoredListKey, whichever field was
                    // named.
                    Dic.IgnoredListKey = list;
                }

                // List entries need only a non-empty key; adding skips duplicates and deleting
                // removes the first match.
                if (list != null && !string.IsNullOrEmpty(key))
                {
                    if (deleting)
                    {
                        list.Remove(key);
                    }
                    else
                    {
                        if (!list.Contains(key))
                        {
                            list.Add(key);
                        }
                    }
                }
            }
        }
    }
}

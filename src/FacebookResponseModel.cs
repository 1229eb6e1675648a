using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Facebook user data model as retrieved from the Facebook login.
/// </summary>
public class FacebookUserDataModel
{
    /// <summary>
    /// Value for key name.
    /// </summary>
    [JsonProperty("name")]
    public string UserName { get; set; }

    /// <summary>
    /// Value for key id.
    /// </summary>
    [JsonProperty("id")]
    public string UserId { get; set; }

    /// <summary>
    /// Value for key token_for_business.
    /// </summary>
    [JsonProperty("token_for_business")]
    public string TokenForBusiness { get; set; }

    /// <summary>
    /// Value for key ids_for_business.
    /// </summary>
    [JsonProperty("ids_for_business")]
    public IdsForBusinessModel IdsForBusiness { get; set; }
}

/// <summary>
/// Ids for business app data model.
/// </summary>
public class IdsForBusinessAppDataModel
{
    /// <summary>
    /// Value for key category.
    /// </summary>
    [JsonProperty("category")]
    public string Category { get; set; }

    /// <summary>
    /// Value for key link.
    /// </summary>
    [JsonProperty("link")]
    public string Link { get; set; }

    /// <summary>
    /// Value for key name.
    /// </summary>
    [JsonProperty("name")]
    public string Name { get; set; }

    /// <summary>
    /// Value for key namespace.
    /// </summary>
    [JsonProperty("namespace")]
    public string Namespace { get; set; }

    /// <summary>
    /// Value for key id.
    /// </summary>
    [JsonProperty("id")]
    public string Id { get; set; }

    public override string ToString()
    {
        return string.Format(
            "[IdsForBusinessAppDataModel: AppCategory={0}, AppLink={1}, AppName={2}, AppNamespace={3}, AppId={4}]",
            Category,
            Link,
            Name,
            Namespace,
            Id);
    }
}

/// <summary>
/// Ids for business user app model.
/// </summary>
public class IdsForBusinessUserAppModel
{
    /// <summary>
    /// Value for key id.
    /// </summary>
    [JsonProperty("id")]
    public string AppScopedUserId { get; set; }

    /// <summary>
    /// Value for key app.
    /// </summary>
    [JsonProperty("app")]
    public IdsForBusinessAppDataModel App { get; set; }

    public override string ToString()
    {
        // This throws when App is null.
        return string.Format("[IdsForBusinessUserAppModel: AppScopedUserId={0}, App={1}]", AppScopedUserId, App.ToString());
    }
}

/// <summary>
/// Ids for business model.
/// </summary>
public class IdsForBusinessModel
{
    /// <summary>
    /// Value for key data.
    /// </summary>
    [JsonProperty("data")]
    public IdsForBusinessUserAppModel[] AppList { get; set; }

    /// <summary>
    /// Converts the app list of this instance.
    /// </summary>
    public List<DavinciConnector.FacebookIdsForBusiness> GetList()
    {
        var result = new List<DavinciConnector.FacebookIdsForBusiness>();
        // This throws if AppList or the App of any entry is null. The JSON "data" key has to be
        // present.
        for (var i = 0; i < AppList.Length; i++)
        {
            var idsForBusiness = new DavinciConnector.FacebookIdsForBusiness();
            idsForBusiness.appId = AppList[i].App.Id;
            idsForBusiness.appScopedUserId = AppList[i].AppScopedUserId;
            result.Add(idsForBusiness);
        }
        return result;
    }

    public override string ToString()
    {
        var data = string.Empty;
        // The list ends with a trailing comma after the last entry.
        for (var i = 0; i < AppList.Length; i++)
        {
            data += AppList[i].ToString() + ",";
        }
        return string.Format("[IdsForBusinessModel: AppList={0}]",
             data
        );
    }
}

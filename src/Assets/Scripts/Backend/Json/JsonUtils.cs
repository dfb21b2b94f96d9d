/*
 * Builds request addresses by formatting an ID into a path pattern appended to a fixed base
 * address.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Backend.Json
{
  public static class JsonUrlHelper
  {
    static string baseURL = "https://game.example/";
    static string urlGetUser = "/users/{0}";


    /// <summary>
    /// For userID 42 the result is the base address followed by /users/42.
    /// </summary>
    public static string GetUserURL(int userID)
    {
        return string.Format(baseURL + urlGetUser, userID);
    }
  }
}

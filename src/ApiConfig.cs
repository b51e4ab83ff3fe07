using UnityEngine;

/// <summary>
/// The betting server's address, loaded from Resources/ApiConfig by both games.
/// </summary>
public class ApiConfig : ScriptableObject
{
    public string baseUrl;
}

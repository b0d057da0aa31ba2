/// <summary>
/// Serializable record holding a user's id plus first and last names.
/// </summary>
[System.Serializable()]
public class FacebookUserInfo
{
	public string id;
	public string firstName;
	public string lastName;
}

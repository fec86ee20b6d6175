using LitJson;

/// <summary>
/// Daily sign-up: read from "signup" of the init reply (not sent back).
/// </summary>
public class SignUpDataTable
{
    /// <summary>
    /// Days signed up.
    /// </summary>
    public int SignUpTotalDay { get; private set; }

    /// <summary>
    /// 1 when today's sign-up is still open, else 0.
    /// </summary>
    public int TodayCanSignUp { get; private set; }

    public void SetSignUpDay(int day)
    {
        SignUpTotalDay = day;
    }

    public void SetIsCanSignUp(int canSignUp)
    {
        TodayCanSignUp = canSignUp;
    }

    /// <summary>
    /// {"signup_day":3,"is_can_signup":1}
    /// </summary>
    public void Init(JsonData jd)
    {
        // A missing or non-object reply leaves both values as they were.
        if (jd == null || !jd.IsObject)
        {
            return;
        }
        // Each key is optional, and a missing key keeps its old value.
        if (jd.Keys.Contains("signup_day") && jd["signup_day"] != null)
        {
            // int.Parse throws on a value that is not a whole number.
            SetSignUpDay(int.Parse(jd["signup_day"].ToString()));
        }
        if (jd.Keys.Contains("is_can_signup") && jd["is_can_signup"] != null)
        {
            SetIsCanSignUp(int.Parse(jd["is_can_signup"].ToString()));
        }
    }
}

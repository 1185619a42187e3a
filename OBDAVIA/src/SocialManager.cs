/*
 * Creates the Google Play social features once, in a static constructor, for static access.
 */
using UnityEngine;

public class SocialManager : MonoBehaviour {
    private static SocialManager instance;
    
    public static CCSocialFeatures socialFeatures;
    
    static SocialManager () {
        socialFeatures = new CCGooglePlaySocialFeatures();
    }
}

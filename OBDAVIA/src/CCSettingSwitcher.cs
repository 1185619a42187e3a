/*
 * Text label that cycles an integer setting through options: Next steps the index, wrapping from
 * the last option back to 0, saves that value and calls Refresh to reload and show the stored one.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshPro))]
public class CCSettingSwitcher : MonoBehaviour {

    public string setting;
    public int[] options;
    private int current;

    public void Awake()
    {
        Refresh();
    }

    public void Next()
    {
        if (setting != string.Empty)
        {
            current++;
            if (current >= options.Length)
            {
                current = 0;
            }
            int val = options[current];
            CCDataManager.SaveSetting(setting, val);
            Refresh();
        }
        else
        {
            Debug.Log("!! MISSING Setting");
        }

    }

    public void Refresh()
    {
        int storedSetting = CCDataManager.LoadSetting(setting);

        // A stored 0 counts as unset and falls back to options[0]; a stored value not in options
        // leaves the index and text as they were.
        if (storedSetting == 0)
        {
            storedSetting = options[0];
        }

        for (int i = 0; i < options.Length; i++)
        {
            int val = options[i];
            if (val == storedSetting)
            {
                current = i;
                GetComponent<TextMeshPro>().text = val.ToString();
                break;
            }
        }
    }
}

/*
 * Fills the achievements screen once at startup from a fixed list of achievement types. For each
 * type it finds the matching config entry in the achievements manager, spawns an entry from the
 * prefab under the container, and fills in the localized title, description and progress. Entries
 * fill columns of four rows from left to right. Each entry gets a slide-in animation whose
 * starting side alternates from column to column.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsPanel : MonoBehaviour
{
    public GameObject EntryPrefab;
    public RectTransform EntriesContainer;

    public GameObject ArrowLeft;
    public GameObject ArrowRight;

    private Vector2 touchBeganAt;

	// Use this for initialization
	void Start ()
	{
        // Display order of the panel. Types with no config entry are skipped but still advance i,
        // so later entries keep their animation delay slot.
        var display = new Achievements.AchievementType[]
        {
            Achievements.AchievementType.FirstSteps,
            Achievements.AchievementType.Experienced,
            Achievements.AchievementType.Professional,
            Achievements.AchievementType.PalletBreaker,
            Achievements.AchievementType.Wreck,
            Achievements.AchievementType.RedRoom,
            Achievements.AchievementType.TimeTrialLong,
            Achievements.AchievementType.TimeTrialFast,
        };

        var achManager = Dependencies.Get<Achievements.AchievementsManager>();

        float lineHeight = 80;
        float colWidth = 385;
        // Rows start at 120 and step down by 80, giving 120, 40, -40 and -120 for the four rows of
        // a column.
        float startY = lineHeight * 1.5f;
        int linesPerPage = 4;

        // The first column sits at -380, and each full column moves x right by 385, so the second
        // starts at 5 and the third at 390.
        float x = -colWidth * 1 + 5;
        float y = startY;
        int page = 0;
        int shown = 0;
        for (int i=0; i < display.Length; i++)
        {
            var ach = display[i];
            
            Achievements.AchievementData data = null;
            // Linear search by Id; the first match wins.
            for (int j=0; j < achManager.AchievementConf.Count; j++)
            {
                if (achManager.AchievementConf[j].Id == ach)
                {
                    data = achManager.AchievementConf[j];
                    break;
                }

            }
            if (data == null)
            {
                continue;
            }

            GameObject entry = Instantiate(EntryPrefab);

            RectTransform rt = entry.GetComponent<RectTransform>();
            // Passing false keeps the prefab's local layout instead of its world position, so
            // anchoredPosition is applied in container space.
            rt.SetParent(EntriesContainer, false);
            rt.anchoredPosition = new Vector3(x, y);

            rt.Find("Title").GetComponent<Text>().text = Localization.Get(data.TextKey + "_title");
            rt.Find("Description").GetComponent<Text>().text = Localization.Get(data.TextKey + "_descr");

            GameObject progress = entry.transform.Find("Progress").gameObject;

            // An Achived count above zero means earned: one-time achievements show DONE, and
            // repeatable ones show the count, so 3 becomes 3x.
            if (data.Achived > 0 && !data.Repeatable)
            {
                progress.GetComponent<Text>().text = "DONE";
                progress.GetComponent<Text>().color = Color.green;
            }
            else if (data.Achived > 0 && data.Repeatable)
            {
                progress.GetComponent<Text>().text = data.Achived + "x";
                progress.GetComponent<Text>().color = Color.green;
            }
            else
            {
                // P0 renders a 0..1 fraction as a whole percent, so 0.42 becomes 42%, with any
                // space before the sign stripped. Unearned entries also get a greyed title and
                // description.
                progress.GetComponent<Text>().text = data.Progress.ToString("P0").Replace(" ", "");

                Color textColor = new Color(0.7f, 0.7f, 0.65f, 1);
                entry.transform.Find("Title").GetComponent<Text>().color = textColor;
                entry.transform.Find("Description").GetComponent<Text>().color = textColor;
            }
            
            // animation
            var anim = entry.GetComponent<fenladex.gui.SlideInOut>();
            // Entries appear 0.1 s apart after a 0.3 s lead-in, so display slot i=4 waits 0.7 s;
            // they leave 0.05 s apart.
            anim.Delay = 0.3f + i * 0.1f;
            anim.DelayOut = i * 0.05f;
            // Even-numbered columns slide in from 1155 units to the left, odd ones from 1155 to
            // the right.
            if (page % 2 == 0)
            {
                anim.From = -colWidth * 3;
            } else
            {
                anim.From = colWidth * 3;
            }
            anim.StartAnim(fenladex.gui.Anim.InOut.In);

            y -= lineHeight;
            // shown counts only spawned entries, so a column break comes after every fourth
            // visible entry.
            if (++shown % linesPerPage == 0)
            {
                page += 1;
                x += colWidth;
                y = startY;
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}

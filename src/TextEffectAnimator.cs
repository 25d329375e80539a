using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows OverrideText with a pop-in, then removes its object after a few seconds.
/// </summary>
public class TextEffectAnimator : MonoBehaviour
{
    public string OverrideText;

    IEnumerator Start()
    {
        GetComponentInChildren<Text>().text = OverrideText;

        Vector3 scale = transform.localScale;
        transform.localScale = Vector3.zero;
        float t = 0;
        DOTween.To(() => t, x => { t = x; transform.localScale = scale * x; }, 1f, 0.4f).SetEase(Ease.OutCubic);

        yield return new WaitForSeconds(2.5f);
        Destroy(gameObject);
    }
}

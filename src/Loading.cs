using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading layer: kept across the scene load, it covers the screen until the new page has
/// loaded (BasePageManager removes it).
/// </summary>
public class Loading : MonoBehaviour
{
    public static void Create(string page, float delay = 0f)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Loading"));
        go.name = "Loading";
        DontDestroyOnLoad(go);
        Loading loading = go.GetComponent<Loading>();
        loading.StartCoroutine(loading.LoadPage(page, delay));
    }

    private IEnumerator LoadPage(string page, float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(page);
    }
}

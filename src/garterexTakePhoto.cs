/*
 * A context-menu tool that screenshots each model in AllModel in turn through the
 * PrintscreenHelper. Each model is shown alone and placed 5 units forward with no rotation. It is
 * shot once for each of skins 0 and 1 when it has an a3PawnPresentation child, and otherwise once.
 */
using UnityEngine;
using EvroVel.Tool;

public class garterexTakePhoto : MonoBehaviour
{
    public PrintscreenHelper Ph;

    public GameObject[] AllModel;

    [ContextMenu("Do")]
    void Do()
    {
        for (int i = 0; i < AllModel.Length; i++)
        {
            HideAll(i);
            AllModel[i].transform.localPosition = Vector3.forward * 5f;
            AllModel[i].transform.localRotation = Quaternion.identity;

            // Models with skins get files suffixed _0 and _1; the others use the bare name.
            var presentation = AllModel[i].GetComponentInChildren<a3PawnPresentation>();

            if (presentation)
            {
                presentation.SwitchSkin(0);

                Ph.Printscreen(AllModel[i].name + "_0.png", Ph.Width, Ph.Height);

                presentation.SwitchSkin(1);

                Ph.Printscreen(AllModel[i].name + "_1.png", Ph.Width, Ph.Height);
            }
            else
            {
                Ph.Printscreen(AllModel[i].name + ".png", Ph.Width, Ph.Height);
            }
        }
    }

    /// <summary>
    /// Activates only the model at index except and deactivates every other one.
    /// </summary>
    void HideAll(int except)
    {
        for (int i = 0; i < AllModel.Length; i++)
        {
            if (i == except)
            {
                AllModel[i].SetActive(true);
            }
            else
            {
                AllModel[i].SetActive(false);
            }
        }
    }
}

using UnityEngine;

public static class TextMeshExtensions
{
    /// <summary>
    /// A new object with a text mesh in the font of that name (from Data/Resources/gui/font),
    /// anchored at its left or its centre. A lineSpacing of 0 keeps the font's own.
    /// </summary>
    public static TextMesh CreateTextMesh(string text, string font, float characterSize, bool centered, float lineSpacing, string objectName)
    {
        TextMesh mesh = new GameObject(string.IsNullOrEmpty(objectName) ? "text" : objectName).AddComponent<TextMesh>();
        mesh.text = text;
        mesh.font = Resources.Load("gui/font/" + font) as Font;
        mesh.characterSize = characterSize;
        mesh.anchor = centered ? TextAnchor.MiddleCenter : TextAnchor.MiddleLeft;
        mesh.alignment = centered ? TextAlignment.Center : TextAlignment.Left;
        if (lineSpacing > 0f)
        {
            mesh.lineSpacing = lineSpacing;
        }
        if (mesh.font != null)
        {
            mesh.renderer.sharedMaterial = mesh.font.material;
        }
        return mesh;
    }
}

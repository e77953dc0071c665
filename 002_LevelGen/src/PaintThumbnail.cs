using UnityEngine;
using System;
using System.Globalization;
using System.Xml;
using System.IO;

/// <summary>
/// Draws a level's grid as a texture, each cell pixelSize texels square.
/// </summary>
public class PaintThumbnail : MonoBehaviour {

    private int numberOfLines;
    private int numberOfColumns;
    private int pixelSize = 20;

    // Use this for initialization
    void Start () 
    {

    }

    /// <summary>
    /// Init the thumbnail from xml file.
    /// </summary>
    /// <param name="pIndex">P index.</param>
    public void init(int pIndex)
    {
        // Does nothing if the resource is missing; the previous texture stays.
        TextAsset textXml = (TextAsset)Resources.Load("Levels/level_" + pIndex, typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        if (textXml != null)
        {
            xmlDoc.LoadXml(textXml.text);
            drawTexture(xmlDoc);
        }
    }

    /// <summary>
    /// Init the specified pXmlText.
    /// </summary>
    /// <param name="pXmlText">P xml text.</param>
    public void init(string pXmlText)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // No resolver, so external entities are not fetched while parsing.
        xmlDoc.XmlResolver = null;
        StringReader sr = new StringReader(pXmlText);
        // Skips the first character of the text before parsing.
        sr.Read();
        try
        {
            xmlDoc.LoadXml(sr.ReadToEnd());
            drawTexture(xmlDoc);
            sr.Close();
        }
        catch (XmlException)
        {
            TuesdayLevelSelection levelSelection = FindObjectOfType<TuesdayLevelSelection>();

            if (levelSelection != null)
            {
                // A parse failure resets the current week only when a TuesdayLevelSelection is in
                // the scene.
                PlayerInfo.Instance.setCurrentWeek(0);
            }
        }
    }

    /// <summary>
    /// Init the specified pXmlDoc.
    /// </summary>
    /// <param name="pXmlDoc">P xml document.</param>
    public void init(XmlDocument pXmlDoc)
    {
        drawTexture(pXmlDoc);
    }

    /// <summary>
    /// Sets the density.
    /// </summary>
    /// <param name="pDensity">P density.</param>
    public void setDensity(int pDensity)
    {
        pixelSize = pDensity;
    }

    /// <summary>
    /// Gets the line number.
    /// </summary>
    /// <returns>The line number.</returns>
    public int getLineNumber()
    {
        return numberOfLines;
    }

    /// <summary>
    /// Gets the column number.
    /// </summary>
    /// <returns>The column number.</returns>
    public int getColumnNumber()
    {
        return numberOfColumns;
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <returns>The height.</returns>
    public int getHeight()
    {
        return numberOfLines * pixelSize;
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <returns>The width.</returns>
    public int getWidth()
    {
        return numberOfColumns * pixelSize;
    }

    /// <summary>
    /// Draws the texture.
    /// </summary>
    /// <param name="xmlDoc">Xml document.</param>
    public void drawTexture(XmlDocument xmlDoc)
    {
        // Xpath on all "colors", "line" and "column" elements.
        XmlNodeList NodeColor = xmlDoc.SelectNodes("//colors");
        XmlNamedNodeMap attr;
        float red = 0;
        float green = 0;
        float blue = 0;
        // The grid size is the count of line and column elements anywhere in the document.
        numberOfLines = xmlDoc.SelectNodes("//line").Count;
        numberOfColumns = xmlDoc.SelectNodes("//column").Count;
        Color color;

        int positionOfComa;
        int columnIndex;
        int lineIndex;

        // No mipmaps, ARGB32, size in texels; e.g. 10 columns at 20 gives a width of 200.
        Texture2D tex = new Texture2D(numberOfColumns * pixelSize, numberOfLines * pixelSize, TextureFormat.ARGB32, false);
        int numberOfColors = NodeColor.Count;
        foreach(XmlNode node in NodeColor)
        {
            attr = node.Attributes;
            foreach (XmlNode value in attr)
            {
                if (value.Name == "r")
                {
                    // Channels are parsed as floats in Color's 0 to 1 range; a missing attribute
                    // keeps the last colour's value.
                    red = (float.Parse(value.Value, CultureInfo.InvariantCulture));
                }
                else if (value.Name == "g")
                {
                    green = (float.Parse(value.Value, CultureInfo.InvariantCulture));
                }
                else if (value.Name == "b")
                {
                    blue = (float.Parse(value.Value, CultureInfo.InvariantCulture));
                }
            }
            
            color = new Color(red, green, blue);
            // Consumes the comma list by rewriting InnerText, so the XmlDocument is emptied of its
            // cell lists after drawing.
            while (node.InnerText != string.Empty)
            {
                positionOfComa = node.InnerText.IndexOf(",");
                if (positionOfComa >= 0)
                {
                    columnIndex = int.Parse(node.InnerText.Substring(0, positionOfComa));
                    node.InnerText = node.InnerText.Substring(positionOfComa + 1);
                }
                else
                {
                    columnIndex = int.Parse(node.InnerText);
                    node.InnerText = string.Empty;
                }
                // Cells are indexed row by row; with 10 columns, index 23 is line 2, column 3.
                lineIndex = (Mathf.FloorToInt(columnIndex / numberOfColumns));
                columnIndex = columnIndex % numberOfColumns;
                colorThisPixel(lineIndex, columnIndex, color, ref tex);
            }   

        }

        tex.Apply();
        renderer.material.mainTexture = tex;
        // A negative y scale flips the image, since texture row 0 is at the bottom.
        transform.localScale = new Vector3(numberOfColumns * pixelSize, -numberOfLines * pixelSize, transform.localScale.z);
    }

    /// <summary>
    /// Colors this pixel.
    /// </summary>
    /// <param name="pLine">Line number.</param>
    /// <param name="pColumn">Column number.</param>
    /// <param name="pColor">Color number.</param>
    /// <param name="pTexture">Texture.</param>
    private void colorThisPixel(int pLine, int pColumn, Color pColor, ref Texture2D pTexture)
    {
        short begin = 0;

        for (short j = begin; j < pixelSize; j++)
        {
            for (short i = begin; i < pixelSize; i++)
            {
                // Writes a pixelSize by pixelSize block; the result is shown only after Apply().
                pTexture.SetPixel(pColumn * pixelSize + i, pLine * pixelSize + j, pColor);
            }
        }
    }

    // Update is called once per frame
    void Update () 
    {

    }
}

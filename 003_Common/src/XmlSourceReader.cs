/*
 * Content-pipeline reader that rebuilds an XmlSource from one string in the compiled content
 * stream; the XML text is wrapped as is, not parsed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class XmlSource
{
    private string xmlCode;

    public string XmlCode
    {
        get { return xmlCode; }
        set { xmlCode = value; }
    }

    public XmlSource(string xmlCode)
    {
        this.xmlCode = xmlCode;
    }
}

public class XmlSourceReader : ContentTypeReader<XmlSource>
{
    /// <summary>
    /// existingInstance is ignored; every load returns a new XmlSource.
    /// </summary>
    protected override XmlSource Read(ContentReader input, XmlSource existingInstance)
    {
        string xmlCode = input.ReadString();

        return new XmlSource(xmlCode);
    }
}

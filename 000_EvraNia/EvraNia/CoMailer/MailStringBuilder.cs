using System.Text;

namespace EvraNia.CoMailer
{
    /// <summary>How AppendLine marks its text in the HTML mail body.</summary>
    public enum MailFormat
    {
        Normal,
        Bold,
        Para,
        Blockquote,
        Color_Blue,
        NewLine,
        /// <summary>The text is HTML already and goes in as it is.</summary>
        HTML,
        HTMLOnly,
        Styles
    }

    /// <summary>Builds the HTML body of a mail.</summary>
    public class MailStringBuilder
    {
        private readonly StringBuilder sb = new StringBuilder();

        public MailStringBuilder Append(string text)
        {
            sb.Append(text);
            return this;
        }

        /// <summary>The text marked with each format in turn, then a line break.</summary>
        public MailStringBuilder AppendLine(string text, params MailFormat[] formats)
        {
            string s = text ?? "";
            if (formats != null)
                foreach (MailFormat f in formats)
                {
                    switch (f)
                    {
                        case MailFormat.Bold: s = "<b>" + s + "</b>"; break;
                        case MailFormat.Para: s = "<p>" + s + "</p>"; break;
                        case MailFormat.Blockquote: s = "<blockquote>" + s + "</blockquote>"; break;
                        case MailFormat.Color_Blue: s = "<span style=\"color:blue\">" + s + "</span>"; break;
                        case MailFormat.NewLine: s = s + "<br/>"; break;
                    }
                }
            sb.Append(s).Append("<br/>");
            return this;
        }

        public MailStringBuilder NewLine(int count)
        {
            for (int i = 0; i < count; i++)
                sb.Append("<br/>");
            return this;
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}

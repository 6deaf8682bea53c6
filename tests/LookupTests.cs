/*
 * Checks that names the window code looks up at run time exist, by reading the project's XAML and
 * resource files as plain XML. Both tests open files under Source, so they pass only when the test
 * output folder sits four levels below the folder that holds src.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace jReminder.Tests
{
    /// <summary>
    /// What the window code looks up by a string at run time, read from the project's own files.
    /// </summary>
    public class LookupTests
    {
        private static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// Climbs four parent folders from the test binaries, then enters src; a deeper or
        /// shallower output path leaves both loads failing.
        /// </summary>
        private static readonly string Source = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "src");

        [Fact]
        public void ViewStartsHiddenWithBothStoryboardsAndTheirSlideAnimations()
        {
            XElement window = XDocument.Load(Path.Combine(Source, "PELRAVELReminder.xaml")).Root;
            Assert.Equal("Hidden", (string)window.Attribute("Visibility"));
            string[][] storyboards =
            {
                new[] { "Reminder_Storyboard", "topDoubleAnimationUsingKeyFrames", "leftDoubleAnimationUsingKeyFrames" },
                new[] { "Reminder_Reverse_Storyboard", "topReverseDoubleAnimationUsingKeyFrames", "leftReverseDoubleAnimationUsingKeyFrames" }
            };
            foreach (string[] names in storyboards)
            {
                // Single fails the test when no storyboard carries the key or when two do.
                XElement storyboard = window.Descendants(Presentation + "Storyboard").Single(s => (string)s.Attribute(Xaml + "Key") == names[0]);
                // Index 1 holds the Top animation's name and index 2 the Left one's, the order the
                // TargetProperty check on the next lines expects.
                for (int i = 1; i <= 2; i++)
                {
                    XElement animation = storyboard.Elements(Presentation + "DoubleAnimationUsingKeyFrames").Single(a => (string)a.Attribute(Xaml + "Name") == names[i]);
                    Assert.Equal("window", (string)animation.Attribute("Storyboard.TargetName"));
                    Assert.Equal(i == 1 ? "Top" : "Left", (string)animation.Attribute("Storyboard.TargetProperty"));
                    Assert.True(animation.Elements().Count() >= 2, names[i] + " needs the two key frames that LaunchReminderAnimation sets");
                }
            }
        }

        [Fact]
        public void DescribeTextHoldsTheToolNameThatWindowLoadedColours()
        {
            XElement root = XDocument.Load(Path.Combine(Source, "Properties", "Resources.resx")).Root;
            // The resx data elements carry no XML namespace, so bare names match them.
            XElement describe = root.Elements("data").Single(d => (string)d.Attribute("name") == "reminder_describe_text");
            Assert.Contains("BurnRecovery", (string)describe.Element("value"));
        }
    }
}

// Stand-in for Microsoft.Office.Interop.PowerPoint.Application of the PowerPoint interop assembly: PowerPoint is not
// installed here; presentations are built as .pptx files through DocumentFormat.OpenXml.
using System;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// The PowerPoint application: the open presentations. There is no PowerPoint window: Visible
    /// only keeps its value and a slide show ends at once (<see cref="SlideShowWindows"/> stays
    /// empty).
    /// </summary>
    public class Application
    {
        private readonly Presentations m_Presentations;
        private readonly Assistant m_Assistant = new StandInAssistant();
        private readonly SlideShowWindows m_SlideShowWindows = new SlideShowWindows();

        public Application()
        {
            m_Presentations = new Presentations(this);
            Visible = MsoTriState.msoFalse;
        }

        /// <summary>
        /// The object model version the stand-in follows (PowerPoint 2016 and later).
        /// </summary>
        public string Version => "16.0";

        public string Build => "0";

        /// <summary>
        /// Folder of the application; the stand-in has no PowerPoint program file there.
        /// </summary>
        public string Path => AppDomain.CurrentDomain.BaseDirectory;

        public MsoTriState Visible { get; set; }

        public Presentations Presentations => m_Presentations;

        public Assistant Assistant => m_Assistant;

        public SlideShowWindows SlideShowWindows => m_SlideShowWindows;

        /// <summary>
        /// Closes every presentation still open, without saving.
        /// </summary>
        public void Quit()
        {
            m_Presentations.CloseAll();
        }

        private sealed class StandInAssistant : Assistant
        {
            public bool On { get; set; }

            public bool Visible { get; set; }
        }
    }

    /// <summary>
    /// Running slide shows. The stand-in cannot show a slide show, so none is ever running.
    /// </summary>
    public class SlideShowWindows
    {
        internal SlideShowWindows()
        {
        }

        public int Count => 0;
    }

    /// <summary>
    /// Slide show settings of a presentation.
    /// </summary>
    public class SlideShowSettings
    {
        internal SlideShowSettings()
        {
            StartingSlide = 1;
        }

        public int StartingSlide { get; set; }

        public int EndingSlide { get; set; }

        /// <summary>
        /// There is no PowerPoint to show the slides here: the show ends as soon as it starts.
        /// </summary>
        public void Run()
        {
        }
    }
}

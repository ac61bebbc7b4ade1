using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Tutorial
{
    /// <summary>
    /// Sequence of tutorial elements of one phase of the tutorial
    /// </summary>
    public class TutorialSequence
    {
        private bool completed;

        public List<TutorialElement> TutorialElements { get => tutorialElements; set => tutorialElements = value; }
        public bool Completed { get => completed; set => completed = value; }

        private List<TutorialElement> tutorialElements = new List<TutorialElement>();

        public TutorialSequence() { }

        public TutorialSequence(params TutorialElement[] elements)
        {
            TutorialElements = new List<TutorialElement>(elements);
        }

        /// <summary>
        /// Sets every element to not completed so they can be played again
        /// </summary>
        /// <param name="startIndex">Index of selected element</param>
        public void UncompleteElements(int startIndex = 0)
        {
            for (int i = startIndex; i < TutorialElements.Count; i++)
            {
                TutorialElements[i].Completed = false;
            }
        }
    }
}

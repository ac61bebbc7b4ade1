/*
 * Builds a line chart of ecology, social and economy values over statistics intervals. Setup
 * creates one labelled marker per interval, one coloured dot per series per interval, and a
 * stretched connector between neighbouring dots, then moves the graphs container under the given
 * parent. Dots and connectors are stored per interval as three-element arrays in ecology, social,
 * economy order, and the connector pass indexes them by that position. The toggle methods raise or
 * dim a whole series, and SelectInterval highlights one marker.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.DetailedStatisticsPopup
{
    public class LineDiagram : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private RectTransform graphs;

        [SerializeField] private RectTransform ecologyGraph;
        [SerializeField] private RectTransform ecologyDots;
        [SerializeField] private RectTransform ecologyConnections;

        [SerializeField] private RectTransform socialGraph;
        [SerializeField] private RectTransform socialDots;
        [SerializeField] private RectTransform socialConnections;

        [SerializeField] private RectTransform economyGraph;
        [SerializeField] private RectTransform economyDots;
        [SerializeField] private RectTransform economyConnections;
        
        [Header("Prefabs")]
        [SerializeField] private LineDiagramInterval lineDiagramStartPrefab;
        [SerializeField] private LineDiagramInterval lineDiagramIntervalPrefab;

        [SerializeField] private Image BNEDotPrefab;
        [SerializeField] private Image BNEConnectionPrefab;

        private List<StatisticsInterval> statisticsIntervals = new List<StatisticsInterval>();

        private Vector2 dotOffset;
        private Vector2 intervalSize;
        
        private List<LineDiagramInterval> lineDiagramIntervals = new List<LineDiagramInterval>();

        private List<Image[]> BNEDots = new List<Image[]>();
        private List<Image[]> BNEConnections = new List<Image[]>();

        /// <summary>
        /// Order matters here: intervalSize and statisticsIntervals must be set before dots are
        /// placed, and dots must exist before connections read their positions.
        /// </summary>
        public void Setup(RectTransform parent, Vector2 offset, List<StatisticsInterval> statistics, Popups.DetailedStatisticsPopup popup)
        {
            dotOffset = offset;
            intervalSize = lineDiagramIntervalPrefab.Size;
            
            statisticsIntervals = statistics;

            InstantiateLineDiagrammIntervals(popup);
            InstantiateDots();
            InstantiateConnections();
            
            graphs.SetParent(parent);
            graphs.SetAsLastSibling();
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to one afterwards.
            graphs.localScale = Vector3.one;
        }

        /// <summary>
        /// Index 0 always gets the start prefab, even when statistics is empty. Intervals 1 to
        /// Count-1 get the regular prefab, so marker i stands for clickable interval i-1.
        /// </summary>
        private void InstantiateLineDiagrammIntervals(Popups.DetailedStatisticsPopup popup)
        {
            lineDiagramIntervals.Add(Instantiate(lineDiagramStartPrefab, transform.parent));
            lineDiagramIntervals[0].Setup(0, popup);
            
            for (var i = 1; i < statisticsIntervals.Count; i++)
            {
                var lineDiagramInterval = Instantiate(lineDiagramIntervalPrefab, transform.parent);
                lineDiagramInterval.Setup(i, popup);
                lineDiagramIntervals.Add(lineDiagramInterval);
            }
        }

        #region Dots
        private void InstantiateDots()
        {
            for (var i = 0; i < statisticsIntervals.Count; i++)
            {
                // Each value is divided by the game manager's matching maximum to give the
                // fraction used for the dot's height.
                var ecology = InstantiateDot(ecologyDots, Colors.GetEcologyColor(), i,statisticsIntervals[i].Ecology / GameManager.Instance.MaxEcology);
                var social = InstantiateDot(socialDots, Colors.GetSocialColor(), i, statisticsIntervals[i].Social / GameManager.Instance.MaxSocial);
                var economy = InstantiateDot(economyDots, Colors.GetEconomyColor(), i, statisticsIntervals[i].Economy / GameManager.Instance.MaxEconomy);
                
                // Slots 0, 1 and 2 hold ecology, social and economy; InstantiateConnections relies
                // on this order.
                BNEDots.Add(new [] { ecology, social, economy });
            }
        }
        
        private Image InstantiateDot(Transform parent, Color color, int interval, float percentage)
        {
            var dot = Instantiate(BNEDotPrefab, parent);
            dot.transform.localPosition = GetDotPosition(interval, percentage);
            dot.color = color;
            return dot;
        }
        #endregion
        
        #region Connections
        private void InstantiateConnections()
        {
            // Interval i is joined to i+1, so there are Count-1 connections, and none when there
            // are fewer than two dots.
            for (var i = 0; i < BNEDots.Count - 1; i++)
            {
                var ecologyConnection = InstantiateConnection(ecologyConnections, Colors.GetEcologyColor(), BNEDots[i][0].rectTransform, BNEDots[i+1][0].rectTransform);
                var socialConnection = InstantiateConnection(socialConnections, Colors.GetSocialColor(), BNEDots[i][1].rectTransform, BNEDots[i+1][1].rectTransform);
                var economyConnection = InstantiateConnection(economyConnections, Colors.GetEconomyColor(), BNEDots[i][2].rectTransform, BNEDots[i+1][2].rectTransform);
                    
                BNEConnections.Add(new [] { ecologyConnection, socialConnection, economyConnection });
            }
        }

        private Image InstantiateConnection(Transform parent, Color color, RectTransform dot1, RectTransform dot2)
        {
            var connectionImage = Instantiate(BNEConnectionPrefab, parent);
            var connection = connectionImage.rectTransform;
            // The connector is centred between the two dots, rotated to the angle of the line
            // joining them, and stretched along x to their distance divided by 100; dots 250 units
            // apart give an x scale of 2.5.
            connection.anchoredPosition = (dot1.anchoredPosition + dot2.anchoredPosition) / 2;
            connection.localRotation = Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.right, dot1.anchoredPosition - dot2.anchoredPosition));
            connection.localScale = new Vector3((dot1.anchoredPosition - dot2.anchoredPosition).magnitude / 100 , 1, 1);

            connectionImage.color = color;
            return connectionImage;
        }
        #endregion
        
        #region Getter
        private Vector3 GetDotPosition(int interval, float percentage)
        {
            // The newest interval, index Count-1, sits at dotOffset.x and older ones step left by
            // intervalSize.x each, while a fraction of 0.5 lands on dotOffset.y. With Count 4,
            // intervalSize (50, 200) and zero offset, interval 1 at 0.75 lands at (-100, 50).
            return new Vector3((interval - statisticsIntervals.Count + 1) * intervalSize.x + dotOffset.x, (percentage - 0.5f) * intervalSize.y + dotOffset.y);
        }
        #endregion
        
        #region ButtonInput -> Setup in Prefab
        public void ShowEcologyGraph(bool show)
        {
            ShowBNEGraph(show, ecologyGraph, ecologyConnections, ecologyDots);
        }
        
        public void ShowSocialGraph(bool show)
        {
            ShowBNEGraph(show, socialGraph, socialConnections, socialDots);
        }

        public void ShowEconomyGraph(bool show)
        {
            ShowBNEGraph(show, economyGraph, economyConnections, economyDots);
        }

        /// <summary>
        /// A shown series becomes fully opaque and moves to the last sibling so it draws above the
        /// others; a hidden one drops to alpha 0.3 and moves first so it draws beneath them.
        /// </summary>
        private void ShowBNEGraph(bool show, RectTransform graph, RectTransform connections, RectTransform dots)
        {
            float alpha;

            if (show)
            {
                alpha = 1f;
                graph.SetAsLastSibling();
            }
            else
            {
                alpha = 0.3f;
                graph.SetAsFirstSibling();
            }
            
            // Only the alpha channel changes, so each series keeps its colour.
            foreach (var connectionImage in connections.GetComponentsInChildren<Image>())
            {
                var color = connectionImage.color;
                color.a = alpha;
                connectionImage.color = color;
            }

            foreach (var dot in dots.GetComponentsInChildren<Image>())
            {
                var color = dot.color;
                color.a = alpha;
                dot.color = color;
            }
        }

        public void SelectInterval(int interval, bool selected)
        {
            // Skips the start marker at index 0, matching LineDiagramInterval, whose click handler
            // passes its own index minus one.
            lineDiagramIntervals[interval + 1].Select(selected);
        }
        #endregion
    }
}

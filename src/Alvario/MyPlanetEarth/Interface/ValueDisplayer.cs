/*
 * Animates a TextMeshPro number counting toward a target, appending a fixed suffix. The step size
 * shrinks as the gap closes. A new target stops any count in progress and continues from the value
 * already shown. Start writes the serialized starting value into the text.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface
{
    public class ValueDisplayer : MonoBehaviour
    {
        #region Attributes

        [Header( "Attributes" )]
        [SerializeField] private string extensionAtEnd = null;

        [Header( "ValueDisplayer References" )]
        [SerializeField] private TextMeshProUGUI valueText = null;
        protected TextMeshProUGUI ValueText
        {
            get
            {
                return valueText;
            }
        }

        [Header( "ValueDisplayer Runtimevalues" )]
        [SerializeField] private int currentValue;
        private Coroutine changingCoroutine;

        #endregion

        #region Initialization

        void Start()
        {
            // The target equals currentValue, so the loop is skipped and only the final text write
            // happens.
            StartChanging( currentValue );
        }

        #endregion

        #region Methods

        public void StartChanging( float value )
        {
            // Rounds to the nearest integer first; for example, 3.7 counts toward 4.
            StartChanging( Mathf.RoundToInt( value ) );
        }

        public virtual void StartChanging( int value )
        {
            // On an inactive object the call is ignored, so neither currentValue nor the text
            // changes.
            if ( gameObject.activeInHierarchy ) {
                StopChanging();
                changingCoroutine = StartCoroutine( Changing( value ) );
            }
        }
        
        public virtual void StopChanging()
        {
            if ( changingCoroutine != null ) {
                StopCoroutine( changingCoroutine );
            }
        }

        protected virtual IEnumerator Changing( int value )
        {
            // WaitForSeconds cannot resume before the next frame, so this gives at most one step
            // per frame.
            var wait = new WaitForSeconds( 0.001f );
            int diffStep = 1;
            int distance = 0;

            while ( currentValue != value ) {
                distance = Mathf.Abs( currentValue - value );

                // Each step is never larger than the remaining distance, so the count lands
                // exactly on the target. For example, counting from 0 to 1234 goes 1000, 1100,
                // 1200, 1210, 1220, 1230, then 1231 to 1234 one at a time.
                if ( distance > 1000000 ) {
                    diffStep = 1000000;
                } else if ( distance > 100000 ) {
                    diffStep = 100000;
                } else if ( distance > 10000 ) {
                    diffStep = 10000;
                } else if ( distance > 1000 ) {
                    diffStep = 1000;
                } else if ( distance > 100 ) {
                    diffStep = 100;
                } else if ( distance > 50 ) {
                    diffStep = 50;
                } else if ( distance > 10 ) {
                    diffStep = 10;
                } else {
                    diffStep = 1;
                }

                if ( value > currentValue ) {
                    currentValue += diffStep;
                } else if ( value < currentValue ) {
                    currentValue -= diffStep;
                } else {
                    currentValue = diffStep;
                }
                
                // Written after every step, so the text follows the count.
                valueText.text = currentValue + extensionAtEnd;
                
                yield return wait;
            }

            // Also covers the case where the value already matched and the loop never ran.
            valueText.text = currentValue + extensionAtEnd;
        }

        #endregion
    }
}

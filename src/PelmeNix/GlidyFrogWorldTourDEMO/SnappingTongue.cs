using System.Collections;
using UnityEngine;

namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    /// <summary>
    /// La langue de la grenouille. A press that is not on the frog stretches it to the finger, the
    /// tip follows while the finger stays down, and lifting the finger draws it back. A fly under
    /// the tip takes a hit when the tip reaches it and one more for each further 0.25 s it stays
    /// there. The tutorial's demos drive the tongue while the component is disabled, so they call
    /// the hit rule themselves.
    /// </summary>
    public class SnappingTongue : Singleton<SnappingTongue>
    {
        public GameObject langue;
        public DetecteurBombe detecteur;

        internal bool isStretched = false;
        internal bool malade = false;

        private const float DELAI_ENTRE_FRAPPES = 0.25f;
        private const float DUREE_MALADIE = 5f;
        private const string COROUTINE_RENTRER = "Rentrer";

        private Vector3 pointe;
        private bool enRentree = false;
        private Mouche moucheSousLaPointe;
        private float tempsSurLaMouche = 0f;

        protected SnappingTongue() { }

        void Update()
        {
            if (Singleton<Deroulement>.Instance.jeuEnPause || Singleton<UIManager>.Instance.isMenuOpen)
            {
                return;
            }

            // A press on the frog is a jump, so it does not stretch the tongue.
            if (Input.GetMouseButton(0) && !detecteur.frogTapped)
            {
                StretchLangue(Helpers.ScreenToWorldPosition2D(Input.mousePosition));
                Frapper();
            }
            else if (isStretched && !enRentree)
            {
                UnstretchLangue(false);
            }
        }

        internal void StretchLangue(Vector2 point)
        {
            StopCoroutine(COROUTINE_RENTRER);
            enRentree = false;
            pointe = point;
            isStretched = true;
            AfficherLangue();
        }

        /// <summary>
        /// At once, or drawn back to the mouth over five frames; isStretched stays true until the
        /// tongue is in.
        /// </summary>
        internal void UnstretchLangue(bool immediately)
        {
            if (immediately)
            {
                StopCoroutine(COROUTINE_RENTRER);
                RentrerLangue();
            }
            else if (isStretched && !enRentree)
            {
                StartCoroutine(COROUTINE_RENTRER);
            }
        }

        internal void ReinitFrog()
        {
            UnstretchLangue(true);
            malade = false;
        }

        IEnumerator Rentrer()
        {
            // The tip leaves the fly, so the next press on it reaches it again.
            enRentree = true;
            moucheSousLaPointe = null;
            Vector3 depart = pointe;
            for (int i = 1; i <= 5; i++)
            {
                pointe = Vector3.Lerp(depart, transform.position, i / 5f);
                AfficherLangue();
                yield return null;
            }
            RentrerLangue();
        }

        private void RentrerLangue()
        {
            enRentree = false;
            isStretched = false;
            moucheSousLaPointe = null;
            tempsSurLaMouche = 0f;
            langue.SetActive(false);
        }

        /// <summary>
        /// The tongue's sprite is placed halfway between the mouth and the tip, turned towards the
        /// tip and stretched to their distance.
        /// </summary>
        private void AfficherLangue()
        {
            Vector3 bouche = transform.position;
            float longueur = Helpers.Distance2D(bouche, pointe);
            float largeurSprite = langue.GetComponent<SpriteRenderer>().sprite.bounds.size.x * transform.lossyScale.x;

            langue.SetActive(true);
            langue.transform.position = new Vector3((bouche.x + pointe.x) / 2f, (bouche.y + pointe.y) / 2f, bouche.z);
            langue.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(pointe.y - bouche.y, pointe.x - bouche.x) * Mathf.Rad2Deg);
            langue.transform.localScale = new Vector3(longueur / largeurSprite, 0.25f, 1f);
        }

        private void Frapper()
        {
            Mouche mouche = MoucheSousLaPointe();

            if (mouche != moucheSousLaPointe)
            {
                // The tip has just reached this fly.
                moucheSousLaPointe = mouche;
                tempsSurLaMouche = 0f;
                if (mouche != null)
                {
                    Toucher(mouche);
                }
            }
            else if (mouche != null)
            {
                tempsSurLaMouche += Time.deltaTime;
                if (tempsSurLaMouche >= DELAI_ENTRE_FRAPPES)
                {
                    tempsSurLaMouche -= DELAI_ENTRE_FRAPPES;
                    Toucher(mouche);
                }
            }
        }

        private Mouche MoucheSousLaPointe()
        {
            foreach (Collider2D collider in Physics2D.OverlapPointAll(pointe))
            {
                Mouche mouche = collider.GetComponent<Mouche>();
                if (mouche != null && mouche.isActivated && !mouche.isEaten && !mouche.isLost)
                {
                    return mouche;
                }
            }
            return null;
        }

        private void Toucher(Mouche mouche)
        {
            mouche.TakeDamage(Singleton<Deroulement>.Instance.frappeActuelle);

            if (mouche.canBeEaten)
            {
                mouche.isEaten = true;
                mouche.gameObject.SetActive(false);
                moucheSousLaPointe = null;

                if (mouche.toxic)
                {
                    // A second toxic fly starts the five seconds again.
                    StopCoroutine(Constantes.COROUTINE_MALADE);
                    StartCoroutine(Constantes.COROUTINE_MALADE);
                }
                else if (Singleton<Deroulement>.Instance.hardcoreMode)
                {
                    Singleton<Deroulement>.Instance.hardcoreScore++;
                }
            }
        }

        /// <summary>
        /// Time runs half as fast again for five seconds of real time.
        /// </summary>
        IEnumerator Malade()
        {
            malade = true;
            Time.timeScale = 1.5f * Singleton<Deroulement>.Instance.currentTimeScale;

            yield return new WaitForSecondsRealtime(DUREE_MALADIE);

            // A pause keeps its stopped time.
            if (!Singleton<Deroulement>.Instance.jeuEnPause)
            {
                Time.timeScale = Singleton<Deroulement>.Instance.currentTimeScale;
            }
            malade = false;
        }

        /// <summary>
        /// Demo: the stretched tongue sweeps the upper screen from left to right and back.
        /// </summary>
        IEnumerator MakeASmoothMove()
        {
            Vector3 gauche = Helpers.ScreenToWorldPosition2D(new Vector3(Screen.safeArea.width * 0.2f, Screen.safeArea.height * 0.75f, 0));
            Vector3 droite = Helpers.ScreenToWorldPosition2D(new Vector3(Screen.safeArea.width * 0.8f, Screen.safeArea.height * 0.75f, 0));
            float temps = 0f;

            while (temps < 2f)
            {
                StretchLangue(Vector3.Lerp(gauche, droite, temps < 1f ? temps : 2f - temps));
                Frapper();
                yield return null;
                temps += Time.deltaTime;
            }
            UnstretchLangue(true);
        }

        /// <summary>
        /// Demo: one tap at the point, drawn back after 0.2 s.
        /// </summary>
        IEnumerator Snap(Vector3 point)
        {
            StretchLangue(point);
            float temps = 0f;

            while (temps < 0.2f)
            {
                Frapper();
                yield return null;
                temps += Time.deltaTime;
            }
            UnstretchLangue(false);
        }

        /// <summary>
        /// Demo: the tip stays on the fly until it is eaten, lost or gone.
        /// </summary>
        IEnumerator SnapATougher(GameObject cible)
        {
            Mouche mouche = cible.GetComponent<Mouche>();

            while (cible != null && cible.activeSelf && !mouche.isEaten && !mouche.isLost)
            {
                StretchLangue(cible.transform.position);
                Frapper();
                yield return null;
            }
            UnstretchLangue(false);
        }

        /// <summary>
        /// Demo: the tip goes on and off the fly every 0.1 s until it is eaten, lost or gone.
        /// </summary>
        IEnumerator SnapATougherBySwiping(GameObject cible)
        {
            Mouche mouche = cible.GetComponent<Mouche>();
            float temps = 0f;

            while (cible != null && cible.activeSelf && !mouche.isEaten && !mouche.isLost)
            {
                bool surLaMouche = (int)(temps / 0.1f) % 2 == 0;
                StretchLangue(cible.transform.position + (surLaMouche ? Vector3.zero : new Vector3(1f, 0, 0)));
                Frapper();
                yield return null;
                temps += Time.deltaTime;
            }
            UnstretchLangue(false);
        }
    }
}

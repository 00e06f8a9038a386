/*
 * Shows a comic page one panel at a time. Enabling the component fades in its first element and
 * starts its music. Each ShowNextComic call either skips the pending one-second wait or advances
 * the count and starts a coroutine that waits and then fades the next sprite in. Every panel with
 * a non-empty elements array registers itself in a shared static list during Awake; Find,
 * GoToNextPage and CloseAll all work from that list. Disabling a panel resets its count, hides its
 * sprites and stops its own music track.
 */
using UnityEngine;

public class ComicPanel : CachedTransformObject
{
	public const float				waitNextComicTime = 1f;
	public const float				fadeComicTime = 1f;

	public string					id;
	public LeanTweenType			tweenType;
	public float					tweenTime;
	public string 					comicAudio;
	public Element[]				elements;
	public string					nextPage;
	
	private int						_elementCount;
	private static BetterList<ComicPanel> comicPanels;
	[System.Serializable]public class Element
	{
		public UISprite			sprite;
		public Vector3			extraOffset;
	}
	public int ElementCount 
	{
		get { return _elementCount; }
		set {
			if(_elementCount != value) {
				_elementCount = value;
				// The clamp allows elements.Length itself, meaning every element has been shown;
				// with 3 elements, setting 5 stores 3.
				_elementCount = Mathf.Clamp(_elementCount, 0, elements.Length);
			}
		}
	}
	public bool ElementCountIsMax 
	{
		get { return ElementCount >= elements.Length; }
	}
	private Vector3					screenMidPoint = new Vector3(512f, -384f, 0f);
	
	
	/// <summary>
	/// Editor context-menu action that collects child sprites named by integers and stores them as
	/// elements in numeric order, so sprites named "2", "10" and "1" become 1, 2, 10.
	/// </summary>
	[ContextMenu("Acquire Elements")]
	private void AcquireElements()
	{
		UISprite[] sprites = CachedGameObject.GetComponentsInChildren<UISprite>();
		
		if(sprites != null) {
			int[] order = new int[sprites.Length];
			
			for(int i = 0; i < sprites.Length; i++) {
				int idx;
				
				if(int.TryParse(sprites[i].name, out idx)) {
					order[i] = idx;
				}
			}
			
			// The parsed numbers are sorted, then the sprites are scanned for each number's text,
			// which rebuilds the list in numeric rather than hierarchy order; the break keeps only
			// the first sprite matching each number.
			System.Array.Sort(order);
			
			BetterList<Element>	list = new BetterList<Element>();
			
			for(int i = 0; i < order.Length; i++) {
				for(int j = 0; j < sprites.Length; j++) {
					
					if(sprites[j].name.Equals(order[i].ToString())) {
						Element elem = new Element();
						elem.sprite = sprites[j];
						list.Add(elem);
						break;
					}
				}
			}
			
			// An empty result leaves the existing elements array untouched.
			if(list.size > 0)
				elements = list.ToArray();
		}
	}
	
	/// <summary>
	/// Hides the shared comic background and, for each registered panel, cancels its tweens and
	/// pending wait before disabling it, which runs OnDisable on panels that were enabled.
	/// </summary>
	public static void CloseAll()
	{
		UiMenuController.ComicBG.alpha = 0f;
		if(comicPanels != null) {
			foreach(ComicPanel comic in comicPanels) {
				LeanTween.cancel(comic.CachedGameObject);
				comic.StopCoroutine("WaitThenShowComic");
				comic.isWaiting = false;
				comic.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Linear search that returns the first registered panel with an equal id, or null if none
	/// matches or no panel has woken yet.
	/// </summary>
	public static ComicPanel Find(string _id)
	{
		if(comicPanels != null) {
			foreach(ComicPanel comic in comicPanels) {
				if(comic.id.Equals(_id))
					return comic;
			}
		}
		return null;
	}
	
	public ComicPanel GoToNextPage()
	{
		// An empty nextPage, or one naming this panel's own id, yields null, so a page never links
		// to itself.
		if(!string.IsNullOrEmpty(nextPage) && !nextPage.Equals(id))
			return Find(nextPage);
		
		return null;
	}
	
	public void ShowNextComic()
	{
		// While waiting, ElementCount already indexes the element the coroutine queued, so it is
		// shown at once instead of after the delay.
		if(isWaiting) {
			// STOP WAITING AND SHOW NEXT COMIC
			Element	elem = elements[ElementCount];
			StopCoroutine("WaitThenShowComic");
			ShowComic(elem);
			isWaiting = false;
		}
		else {
			// With 3 elements and a count of 2, the count becomes 3, no coroutine starts and
			// ElementCountIsMax turns true.
			++ElementCount;
			
			if(ElementCount < elements.Length)
				StartCoroutine("WaitThenShowComic", elements[ElementCount]);
		}
	}
	
	private bool			isWaiting = false;
	/// <summary>
	/// isWaiting stays true through the wait so ShowNextComic can cut it short; the coroutine is
	/// started and stopped by its string name.
	/// </summary>
	private System.Collections.IEnumerator WaitThenShowComic(Element _element)
	{
		isWaiting = true;
		
		yield return new WaitForSeconds(waitNextComicTime);
		
		ShowComic(_element);
		
		isWaiting = false;
	}
	
	private void ShowComic(Element _element)
	{
		// Cancelling first keeps an earlier fade on the same sprite from competing with this
		// 0-to-1 alpha fade.
		LeanTween.cancel(_element.sprite.cachedGameObject);
		LeanTween.value(_element.sprite.cachedGameObject,
				_element.sprite.SetAlpha,
				0f, 1f, fadeComicTime, Instant.HashEST("ShowNextComic", CachedGameObject));
	}
	
	protected void Awake()
	{
		if(comicPanels == null)
			comicPanels = new BetterList<ComicPanel>();
		
		if(elements != null && elements.Length > 0)
			comicPanels.Add(this);
		
		// Registration happens before disabling, so a hidden panel can still be found and later
		// enabled to show its page.
		enabled = false;
	}
	
	protected void OnDisable()
	{
		if(elements != null) {
			// OnEnable sets the count back to 0 before anything reads it.
			_elementCount = -1;
			foreach(Element elem in elements) {
				LeanTween.cancel(elem.sprite.cachedGameObject);
				elem.sprite.alpha = 0f;
			}
		}
		
		if(GameController.IsActive && MainController.CanPlayMusic && !string.IsNullOrEmpty(comicAudio))
		{
			// Music stops only when the current track is this panel's own, leaving any other track
			// alone.
			if(AudioController.GetCurrentMusic().Equals(comicAudio))
				AudioController.StopMusic();
		}
	}
	
	protected void OnEnable()
	{
		_elementCount = 0;
		// Expects a non-empty elements array; element 0 shows immediately, with no wait.
		ShowComic(elements[_elementCount]);
		
		if(!string.IsNullOrEmpty(comicAudio))
			MainController.PlayAudio_Music(comicAudio);
	}
}

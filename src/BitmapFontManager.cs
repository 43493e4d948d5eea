using UnityEngine;
using System.Collections.Generic;

public class BitmapFontManager : MonoBehaviour {
	public SpriteManager spriteManager; // set in inspector, or grabbed from Awake()
	public TextAsset fontXML; // drag & drop your gensso.fnt.xml file here
	
	private BitmapFont bmf;
	
	/// <summary>
	/// Counts glyphs written since the last WriteTextBegin; it is also the index of the next pool
	/// slot.
	/// </summary>
	private int charIndex; // we'll store our next available character here
	private List< Sprite > charSprites = new List<Sprite>();
	
	private void Awake() {
		if( spriteManager == null ) // if user didn't already set this, get it from elsewhere
			spriteManager = GetComponent( typeof( SpriteManager ) ) as SpriteManager;
		// fontXML must be assigned before Awake, since the font is parsed only here.
		bmf = new BitmapFont( fontXML.text, 0.0f, 0.0f );
	}
	
	public void AddTextToTransform( Transform textObj, string text, int x, int y ) {
		AddText( textObj, bmf, text, x, y );
	}
	
	/// <summary>
	/// use this to add bitmap font text to any object in the game, which is how the demo
	/// uses it to show lives remaining, score above the ship, etc.    
	/// </summary>
	/// <param name="textObj">Transform we'll parent the text to</param>
	/// <param name="bmf">BitmapFont that must already be loaded</param>
	/// <param name="text">string we're going to render as bitmap font</param>
	/// <param name="x">horizontal location for text</param>
	/// <param name="y">vertical location for text</param>
	private void AddText( Transform textObj, BitmapFont bmf, string text, int x, int y, bool colorize = false ) {
		// Every call makes new GameObjects and sprites; none are pooled or reused.
		List< BitmapFont.Sprite > sprites = bmf.GetSprites( text, 0.0f, 0.0f );
		foreach ( BitmapFont.Sprite sprite in sprites ) {
			GameObject newGlyph = new GameObject( "Glyph \"" + sprite.c + "\"" );
			newGlyph.transform.parent = textObj;
			// Y is flipped so that the y argument counts down from the top of the screen. Half the
			// glyph size is added because the sprite is centred on its GameObject, e.g. x=5,
			// sprite.x=3, width 10 gives local x 13.
			newGlyph.transform.localPosition = new Vector3( sprite.x + x + ( sprite.texCoords.width / 2.0f ), Screen.height - y - sprite.y + ( sprite.texCoords.height / 2.0f ), 0 );
			if ( !colorize ) {
				spriteManager.AddSprite( newGlyph, 
				                        sprite.texCoords.width, 
				                        sprite.texCoords.height, 
				                        ( int )( sprite.texCoords.x ), 
				                        ( int )( sprite.texCoords.y ) + ( int )( sprite.texCoords.height ), 
				                        ( int )( sprite.texCoords.width ), 
				                        ( int )( sprite.texCoords.height ), false );
			} else {
				Sprite charSprite = spriteManager.AddSprite( newGlyph,
				                                             sprite.texCoords.width,
				                                             sprite.texCoords.height,
				                                             ( int )( sprite.texCoords.x ), 
				                                             ( int )( sprite.texCoords.y ) + ( int )( sprite.texCoords.height ), 
				                                             ( int )( sprite.texCoords.width ), 
				                                             ( int )( sprite.texCoords.height ), false );
				
				// Each channel is at least 0.2, so no glyph comes out fully black.
				charSprite.SetColor( new Color( Random.Range( 0.2f, 1.0f ), Random.Range( 0.2f, 1.0f ), Random.Range( 0.2f, 1.0f ) ) );
			}
		}
	}
	
	/// <summary>
	/// sample function for how you might write text using BitmapFonts in an optimized way 
	/// </summary>
	/// <param name="bmf">BitmapFont we're going to use for writing text</param>
	/// <param name="text">text to be written</param>
	/// <param name="x">horizontal location for text</param>
	/// <param name="y">vertical location for text</param>
	private void WriteText( BitmapFont bmf, string text, int x, int y ) {
		List< BitmapFont.Sprite > sprites = bmf.GetSprites( text, 0.0f, 0.0f );
		foreach ( BitmapFont.Sprite sprite in sprites ) {
			// Between WriteTextBegin and WriteTextEnd, pooled sprites are reused in order before
			// new ones are made.
			if ( charIndex < charSprites.Count ) {
				// we've already got some sprite objects in the pool, so let's reuse them
				Sprite charSprite = charSprites[ charIndex ];
				GameObject newGlyph = charSprite.client;
				// Pooled glyphs have no parent, so world position is set here instead of
				// localPosition.
				newGlyph.transform.position = new Vector3( sprite.x + x + ( sprite.texCoords.width / 2.0f ), Screen.height - y - sprite.y + ( sprite.texCoords.height / 2.0f ), 0 );
				newGlyph.name = "glyph \"" + sprite.c + "\"";
				charSprite.SetSizeXY( sprite.texCoords.width, sprite.texCoords.height );
				charSprite.lowerLeftUV = spriteManager.PixelCoordToUVCoord( ( int )( sprite.texCoords.x ), ( int )( sprite.texCoords.y ) + ( int )( sprite.texCoords.height ) );
				charSprite.uvDimensions = spriteManager.PixelSpaceToUVSpace( ( int )( sprite.texCoords.width ), ( int )( sprite.texCoords.height ) );
				// A sprite hidden by an earlier WriteTextEnd has to be shown again.
				charSprite.hidden = false;
				charSprite.Transform();
			} else {
				// we don't have enough sprite objects in the pool, so create more
				GameObject newGlyph = new GameObject( "Glyph \"" + sprite.c + "\"" );
				newGlyph.transform.position = new Vector3( sprite.x + x + ( sprite.texCoords.width / 2.0f ), Screen.height - y - sprite.y + ( sprite.texCoords.height / 2.0f ), 0 );
				charSprites.Add( spriteManager.AddSprite( newGlyph, 
				                                sprite.texCoords.width, 
				                                sprite.texCoords.height, 
				                                ( int )( sprite.texCoords.x ), 
				                                ( int )( sprite.texCoords.y ) + ( int )( sprite.texCoords.height ),
				                                ( int )( sprite.texCoords.width ), 
				                                ( int )( sprite.texCoords.height ), false ) );
			}
			charIndex++;
		}
	}

	/// <summary>
	/// Call this before a batch of WriteText calls, or the pool keeps growing instead of being
	/// reused.
	/// </summary>
	private void WriteTextBegin() {
		charIndex = 0; // reset to beginning of pool
	}

	/// <summary>
	/// Call this after the last WriteText of a batch.
	/// </summary>
	private void WriteTextEnd() {
		// hide any unused sprites since otherwise the remaining letters would stay on the screen as they were
		for ( int i = charIndex; i < charSprites.Count; i++ )
			charSprites[ i ].hidden = true;
	}
	
	private void Update() {
	}
}

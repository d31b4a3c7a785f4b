/*
 * Builds one handbook entry from a content type. The constructor's switch picks the entry's
 * description text and a file name below the Handbook resource folder. It then loads the texture
 * at that path into the texture member inherited from AlbumItem. Callers only choose the type; the
 * text and picture both follow from it.
 */
using System.IO;
using UnityEngine;

public class HandbookData : AlbumItem {

	public string description { get; private set; }
	public HandbookContentType contentType { get; private set; }

	private const string HAND_BOOK_FOLDER = "Textures/Handbook";
	
	/// <summary>
	/// Only the type is passed in, so two entries made from the same type carry the same
	/// description and the same resource path.
	/// </summary>
	public HandbookData( HandbookContentType type ) {
		contentType = type;
		// The path starts as the folder name and gains one file name below it; for example, Bored
		// becomes Handbook plus bored, which is loaded as Handbook/bored.
		string filePath = "Handbook";

		switch ( type ) {
		case HandbookContentType.Bored:
			description = "Play with your pet when it's bored by poking him.";
			filePath = Path.Combine( filePath, "bored" );
			break;
		case HandbookContentType.Evolution:
			description = "Keep your pet happy to evolve it. The more evolve your pet is, the more mutations it could have. Imagine the possibilities!";
			filePath = Path.Combine( filePath, "evolve" );
			break;
		case HandbookContentType.Starvation:
			description = "Always feed your pet when it's hungry. Keep Brian's diet balanced by alternating between healthy and junk food.";
			filePath = Path.Combine( filePath, "feed" );
			break;
		case HandbookContentType.HitTop:
			description = "Brian's head is very fragile. Don't let it get hit by anything at all - including food, syringes, boxes etc";
			filePath = Path.Combine( filePath, "hitfromtop" );
			break;
		case HandbookContentType.Limb:
			description = "A limb mutation makes more room for mutation.";
			filePath = Path.Combine( filePath, "limb" );
			break;
		case HandbookContentType.Leg:
			description = "A leg and wing mutation allows Brian to explore the world. The more legs brian has the faster he can move.";
			filePath = Path.Combine( filePath, "leg" );
			break;
		case HandbookContentType.Head:
			description = "A head mutation increases Brain's Poop Rocket Capacity.";
			filePath = Path.Combine( filePath, "head" );
			break;
		case HandbookContentType.Wing:
			description = "A wing mutation allows Brian to fly. The more wings brian has the higher he can go.";
			filePath = Path.Combine( filePath, "wing" );
			break;
		case HandbookContentType.Overpoke:
			description = "Don't poke your pet too fast or it will explode into pieces";
			filePath = Path.Combine( filePath, "poketoofast" );
			break;
		case HandbookContentType.Shower:
			description = "Always shower you pet when it wants a bath and stop when he's cleaned.";
			filePath = Path.Combine( filePath, "shower" );
			break;
		case HandbookContentType.Sick:
			description = "Drag the syringe to your pet when it's sick. Watch out for his head.";
			filePath = Path.Combine( filePath, "sick" );
			break;
		case HandbookContentType.Insomnia:
			description = "Put your pet to sleep by turning off the lights when it's sleepy. Turn it back on again when it's awakening.";
			filePath = Path.Combine( filePath, "sleep" );
			break;
		// A type with no case here keeps a null description and leaves filePath as the bare folder
		// name, so the load below asks for Handbook itself.
		default:
			break;
		}

		// Path.Combine uses the platform separator, and Resources paths take '/'. Resources.Load
		// returns null when no texture exists at the path.
		texture = ( Texture2D )Resources.Load( filePath.Replace( Path.DirectorySeparatorChar, '/' ), typeof( Texture2D ) );
	}
}

/*
 * Whether a carousel item shows a texture or an atlas sprite.
 */
public enum CarouselItemType {
	texture,
	sprite
}

/*
 * BMPtoICON: the program's native helper. CreateIcons reads one.bmp (16x16),
 * two.bmp (32x32) and three.bmp (48x48) from a folder and writes them, smallest
 * first, as one Windows .ico file: each image a 24-bit colour bitmap with its
 * 1-bit AND mask.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#if defined(__i386__)
#define CALLING_CONVENTION __attribute__((stdcall))
#else
#define CALLING_CONVENTION
#endif

#define MAX_IMAGES 3

typedef struct
{
	int width;
	int height;
	unsigned char *data;	/* BITMAPINFOHEADER, colour rows, mask rows */
	long size;
} IconImage;

static unsigned int ReadLE(const unsigned char *p, int bytes)
{
	unsigned int value = 0;
	int i;
	for(i = bytes - 1; i >= 0; i--)
	{
		value = (value << 8) | p[i];
	}
	return value;
}

static void WriteLE(unsigned char *p, unsigned int value, int bytes)
{
	int i;
	for(i = 0; i < bytes; i++)
	{
		p[i] = (unsigned char)(value >> (8 * i));
	}
}

/* Reads a whole file. Returns NULL when it cannot be opened. */
static unsigned char *ReadFile(const char *name, long *size)
{
	unsigned char *buffer;
	FILE *file = fopen(name, "rb");
	if(file == NULL)
	{
		return NULL;
	}
	fseek(file, 0, SEEK_END);
	*size = ftell(file);
	fseek(file, 0, SEEK_SET);
	buffer = (unsigned char *)malloc(*size > 0 ? *size : 1);
	if(buffer != NULL && fread(buffer, 1, *size, file) != (size_t)*size)
	{
		free(buffer);
		buffer = NULL;
	}
	fclose(file);
	return buffer;
}

/*
 * Turns a bottom-up uncompressed 24- or 32-bit BMP into an icon image. Pixels of
 * the colour R, G, B get their mask bit set and colour bits zero; R = -1 means no
 * transparent colour. Returns 0, or -2 when the BMP cannot be used.
 */
static int MakeImage(const unsigned char *bmp, long size, int R, int G, int B, IconImage *image)
{
	int width, height, bits, offset, srcStride, xorStride, andStride, x, y;
	unsigned char *xorRows, *andRows;

	if(size < 54 || bmp[0] != 'B' || bmp[1] != 'M')
	{
		return -2;
	}
	offset = (int)ReadLE(bmp + 10, 4);
	width = (int)ReadLE(bmp + 18, 4);
	height = (int)ReadLE(bmp + 22, 4);
	bits = (int)ReadLE(bmp + 28, 2);
	if((bits != 24 && bits != 32) || ReadLE(bmp + 30, 4) != 0 || width <= 0 || width > 256 || height <= 0 || height > 256)
	{
		return -2;
	}
	srcStride = (width * bits / 8 + 3) & ~3;
	if(offset < 0 || offset + (long)srcStride * height > size)
	{
		return -2;
	}

	xorStride = (width * 3 + 3) & ~3;
	andStride = ((width + 31) / 32) * 4;
	image->width = width;
	image->height = height;
	image->size = 40 + (long)(xorStride + andStride) * height;
	image->data = (unsigned char *)calloc(1, image->size);
	if(image->data == NULL)
	{
		return -2;
	}

	/* The header's height counts the colour rows and the mask rows together. */
	WriteLE(image->data, 40, 4);
	WriteLE(image->data + 4, width, 4);
	WriteLE(image->data + 8, 2 * height, 4);
	WriteLE(image->data + 12, 1, 2);
	WriteLE(image->data + 14, 24, 2);
	WriteLE(image->data + 20, (xorStride + andStride) * height, 4);

	xorRows = image->data + 40;
	andRows = xorRows + xorStride * height;
	for(y = 0; y < height; y++)
	{
		for(x = 0; x < width; x++)
		{
			const unsigned char *src = bmp + offset + y * srcStride + x * (bits / 8);
			unsigned char *dst = xorRows + y * xorStride + x * 3;
			if(R >= 0 && src[2] == R && src[1] == G && src[0] == B)
			{
				andRows[y * andStride + x / 8] |= (unsigned char)(0x80 >> (x % 8));
			}
			else
			{
				memcpy(dst, src, 3);
			}
		}
	}
	return 0;
}

/*
 * Writes fileName as an icon of the BMPs found in workingDir, which ends in a
 * separator. Returns 0 when the icon is written, -1 when no BMP is found, -2 when
 * a BMP cannot be read and -3 when the icon cannot be written.
 */
int CALLING_CONVENTION CreateIcons(const char *fileName, const char *workingDir, int R, int G, int B)
{
	static const char *names[MAX_IMAGES] = { "one.bmp", "two.bmp", "three.bmp" };
	IconImage images[MAX_IMAGES];
	unsigned char header[6 + 16 * MAX_IMAGES];
	int count = 0, result = 0, i;
	long offset;
	FILE *file;

	if(R < 0 || R > 255 || G < 0 || G > 255 || B < 0 || B > 255)
	{
		R = G = B = -1;
	}

	for(i = 0; i < MAX_IMAGES && result == 0; i++)
	{
		long size;
		unsigned char *bmp;
		char *path = (char *)malloc(strlen(workingDir) + strlen(names[i]) + 1);
		if(path == NULL)
		{
			result = -2;
			break;
		}
		strcpy(path, workingDir);
		strcat(path, names[i]);
		bmp = ReadFile(path, &size);
		free(path);
		if(bmp == NULL)
		{
			continue;
		}
		result = MakeImage(bmp, size, R, G, B, &images[count]);
		free(bmp);
		if(result == 0)
		{
			count++;
		}
	}
	if(result == 0 && count == 0)
	{
		result = -1;
	}

	if(result == 0)
	{
		memset(header, 0, sizeof(header));
		WriteLE(header + 2, 1, 2);
		WriteLE(header + 4, count, 2);
		offset = 6 + 16 * count;
		for(i = 0; i < count; i++)
		{
			unsigned char *entry = header + 6 + 16 * i;
			entry[0] = (unsigned char)images[i].width;
			entry[1] = (unsigned char)images[i].height;
			WriteLE(entry + 4, 1, 2);
			WriteLE(entry + 6, 24, 2);
			WriteLE(entry + 8, (unsigned int)images[i].size, 4);
			WriteLE(entry + 12, (unsigned int)offset, 4);
			offset += images[i].size;
		}

		file = fopen(fileName, "wb");
		if(file == NULL || fwrite(header, 1, 6 + 16 * count, file) != (size_t)(6 + 16 * count))
		{
			result = -3;
		}
		for(i = 0; i < count && result == 0; i++)
		{
			if(fwrite(images[i].data, 1, images[i].size, file) != (size_t)images[i].size)
			{
				result = -3;
			}
		}
		if(file != NULL && fclose(file) != 0)
		{
			result = -3;
		}
	}

	for(i = 0; i < count; i++)
	{
		free(images[i].data);
	}
	return result;
}

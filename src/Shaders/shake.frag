// Screen shake: the captured frame sampled with a small offset that moves with time, scaled by
// magnitude.
uniform sampler2D texture;
uniform float time;
uniform float magnitude;

void main()
{
    vec2 offset = vec2(sin(time * 50.0), cos(time * 43.0)) * magnitude;
    gl_FragColor = texture2D(texture, gl_TexCoord[0].xy + offset) * gl_Color;
}
